/*
 * Logs in to the app server named on the command line, writes two rows under the Empleados
 * provider, reads every row of that provider back, and prints them with the server's date. If the
 * login result is not 0, it skips all of these calls and only disposes the client.
 */
using System;
using System.Text;
using KNmElvarioBD;

namespace Example
{
	/// <summary>
	/// Does the COM client's part against an app server:
	/// dotnet run --project example -- HOST PORT USER PASSWORD
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			KNmElvario server = new KNmElvario();
			server.Set_Appserver(args[0], args[1]);
			Object dataOut;
			String txtError;
			int result = server.ProgramLogin(new Object[] { args[2], args[3] }, out dataOut, out txtError);
			Console.WriteLine("ProgramLogin: " + result + " " + txtError);
			if (result == 0)
			{
				int errorCount;
				// The same ownerData is passed by ref to each provider call, so any value a call
				// writes back reaches the next one.
				object ownerData = null;
				server.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana Perez\n"), 0, out errorCount, ref ownerData);
				server.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("2;Luis Gomez\n"), 0, out errorCount, ref ownerData);
				int recsOut;
				object parameters = DBNull.Value;
				object records = server.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
				Console.WriteLine("RecsOut: " + recsOut);
				Console.Write(Encoding.UTF8.GetString((byte[])records));
				Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
			}
			server.Dispose();
		}
	}
}
