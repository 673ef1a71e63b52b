// The stand-in app server's one implementation of IKNmElvarioWCF: one object per session, with the
// providers' rows and params shared by all sessions so that they outlive a reconnect.
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using KNmElvarioBD.ServiceReference;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
	public class AppServer : IKNmElvarioWCF
	{
		public static readonly Dictionary<string, string> Users = new Dictionary<string, string>();
		private static readonly Dictionary<string, List<byte[]>> Rows = new Dictionary<string, List<byte[]>>();
		private static readonly Dictionary<string, object> Params = new Dictionary<string, object>();
		private string user;
		private string company;

		/// <summary>
		/// Prints the call and refuses it when the session has not logged in.
		/// </summary>
		private void Received(string operation, params object[] arguments)
		{
			Console.WriteLine(operation + " user=" + user + " " + string.Join(" ", arguments));
			if (user == null)
				throw new FaultException("Debe ingresar primero con ProgramLogin");
		}

		private List<byte[]> RowsOf(string ProviderName)
		{
			List<byte[]> rows;
			if (!Rows.TryGetValue(ProviderName, out rows))
				Rows[ProviderName] = rows = new List<byte[]>();
			return rows;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Received("AS_ApplyUpdates", ProviderName);
			lock (Rows)
				RowsOf(ProviderName).Add((byte[])Delta);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Received("AS_GetRecords", ProviderName, Count, CommandText);
			MemoryStream records = new MemoryStream();
			RecsOut = 0;
			lock (Rows)
				foreach (byte[] row in RowsOf(ProviderName))
				{
					if (RecsOut == Count)
						break;
					records.Write(row, 0, row.Length);
					RecsOut++;
				}
			return records.ToArray();
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Received("AS_DataRequest", ProviderName, Data.Length);
			return Data.Length;
		}

		public object AS_GetProviderNames()
		{
			Received("AS_GetProviderNames");
			List<string> names = new List<string>();
			lock (Rows)
				foreach (KeyValuePair<string, List<byte[]>> provider in Rows)
					if (provider.Value.Count > 0)
						names.Add(provider.Key);
			return string.Join(",", names);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Received("AS_GetParams", ProviderName);
			object kept;
			lock (Params)
				Params.TryGetValue(ProviderName, out kept);
			return kept;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Received("AS_RowRequest", ProviderName, Row);
			lock (Rows)
				return RowsOf(ProviderName)[(int)Row];
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Received("AS_Execute", ProviderName, CommandText, Params);
			lock (AppServer.Params)
				AppServer.Params[ProviderName] = Params;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Console.WriteLine("ProgramLogin user=" + pDataIN[0]);
			string password;
			if (Users.TryGetValue((string)pDataIN[0], out password) && password == (string)pDataIN[1])
			{
				user = (string)pDataIN[0];
				pDataOUT = new object[] { user };
				pStError = "";
				return 0;
			}
			pDataOUT = new object[0];
			pStError = "Usuario o clave no validos";
			return 1;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Received("Generic", pDataIN);
			List<object> data = new List<object> { user, company };
			data.AddRange(pDataIN);
			pDataOUT = data.ToArray();
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Received("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Received("ActualizarSalidas", pStCodProg);
			Console.WriteLine("updating the outputs of " + pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Received("BuscarPathProgramaArreglo", pArrPrograma);
			pDataOUT = new object[pArrPrograma.Length];
			for (int i = 0; i < pArrPrograma.Length; i++)
				pDataOUT[i] = pArrPrograma[i] + ".exe " + pStParams;
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Received("GenerarRMT", pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Received("AsignaEmpresa", pDataIN);
			company = (string)pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Received("EjecutarSQL", pDataIN);
			if (string.IsNullOrEmpty((string)pDataIN[0]))
			{
				pDataOUT = new object[0];
				pStError = "No se recibio ninguna sentencia SQL";
				return 1;
			}
			pDataOUT = pDataIN;
			pStError = "";
			return 0;
		}
	}
}
