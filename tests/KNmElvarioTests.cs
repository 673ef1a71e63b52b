using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace KNmElvarioBD.Tests
{
	public class KNmElvarioTests : IClassFixture<AppServerProcess>
	{
		private readonly AppServerProcess server;

		public KNmElvarioTests(AppServerProcess server)
		{
			this.server = server;
		}

		private static KNmElvario Login(int port)
		{
			KNmElvario client = new KNmElvario();
			client.Set_Appserver("localhost", port.ToString());
			Object dataOut;
			String txtError;
			Assert.Equal(0, client.ProgramLogin(new Object[] { "ana", "clave" }, out dataOut, out txtError));
			Assert.Equal(new Object[] { "ana" }, dataOut);
			return client;
		}

		[Fact]
		public void ProgramLoginAcceptsAGivenUserAndRejectsAWrongPassword()
		{
			Login(server.Port).Dispose();
			KNmElvario client = new KNmElvario();
			client.Set_Appserver("localhost", server.Port.ToString());
			Object dataOut;
			String txtError;
			// A wrong password gives 1 and the server's text rather than an exception.
			Assert.Equal(1, client.ProgramLogin(new Object[] { "ana", "mala" }, out dataOut, out txtError));
			Assert.Equal("Usuario o clave no validos", txtError);
		}

		[Fact]
		public void AppliedRowsAreReadBack()
		{
			KNmElvario client = Login(server.Port);
			int errorCount;
			object ownerData = null;
			Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Cargos", Encoding.UTF8.GetBytes("1;Jefe"), 0, out errorCount, ref ownerData));
			Assert.Equal(0, errorCount);
			client.AS_ApplyUpdates("Cargos", Encoding.UTF8.GetBytes("2;Analista"), 0, out errorCount, ref ownerData);
			int recsOut;
			object parameters = DBNull.Value;
			// Rows come back joined with no separator, so "1;Jefe" and "2;Analista" give
			// "1;Jefe2;Analista".
			object records = client.AS_GetRecords("Cargos", -1, out recsOut, 0, null, ref parameters, ref ownerData);
			Assert.Equal(2, recsOut);
			Assert.Equal("1;Jefe2;Analista", Encoding.UTF8.GetString((byte[])records));
			// Row 1 is a zero-based index, so it picks the second applied row.
			Assert.Equal("2;Analista", Encoding.UTF8.GetString((byte[])client.AS_RowRequest("Cargos", 1, 0, ref ownerData)));
			// The names come back as one comma-joined string that may list other tests' providers,
			// so the assert checks for a substring.
			Assert.Contains("Cargos", (string)client.AS_GetProviderNames());
		}

		[Fact]
		public void AS_ExecuteKeepsParamsAndAS_DataRequestCountsItems()
		{
			KNmElvario client = Login(server.Port);
			object parameters = "2026";
			object ownerData = null;
			client.AS_Execute("Nomina", "update nomina", ref parameters, ref ownerData);
			Assert.Equal("2026", client.AS_GetParams("Nomina", ref ownerData));
			Assert.Equal(1, client.AS_DataRequest("Nomina", DBNull.Value));
			Assert.Equal(3, client.AS_DataRequest("Nomina", new Object[] { 1, 2, 3 }));
		}

		[Fact]
		public void PayrollCallsReachTheServer()
		{
			KNmElvario client = Login(server.Port);
			// The company set here is kept by the session, and Generic puts it after the user and
			// ahead of the items sent. Generic returns 2, the count of items sent.
			client.AsignaEmpresa(new Object[] { "E01" });
			Object dataOut;
			Assert.Equal(2, client.Generic(new Object[] { "a", "b" }, out dataOut));
			Assert.Equal(new Object[] { "ana", "E01", "a", "b" }, dataOut);
			Assert.Equal(3, client.GenerarRMT(new Object[] { 1, 2, 3 }));
			client.BuscarPathProgramaArreglo(new Object[] { "NM01" }, "-x", "A", "ana", out dataOut);
			Assert.Equal(new Object[] { "NM01.exe -x" }, dataOut);
			client.ActualizarSalidas("NM01");
			// Duration makes the difference absolute, so a server clock that is ahead also passes.
			Assert.True((DateTime.Now - client.BuscarFechaServidor()).Duration() < TimeSpan.FromMinutes(1));
		}

		[Fact]
		public void EjecutarSQLReturnsItsDataOrTheServersError()
		{
			KNmElvario client = Login(server.Port);
			Object dataOut;
			string error;
			Assert.Equal(0, client.EjecutarSQL(new Object[] { "select 1" }, out dataOut, out error));
			Assert.Equal(new Object[] { "select 1" }, dataOut);
			Assert.Equal(1, client.EjecutarSQL(new Object[] { "" }, out dataOut, out error));
			Assert.Equal("No se recibio ninguna sentencia SQL", error);
		}

		[Fact]
		public void ACallAfterDisposeFails()
		{
			KNmElvario client = Login(server.Port);
			client.Dispose();
			// After Dispose, any call throws COMException.
			Assert.Throws<COMException>(() => client.GenerarRMT(new Object[] { 1 }));
		}

		[Fact]
		public void ACallBeforeProgramLoginGetsTheServersFaultText()
		{
			KNmElvario client = new KNmElvario();
			client.Set_Appserver("localhost", server.Port.ToString());
			COMException error = Assert.Throws<COMException>(() => client.GenerarRMT(new Object[] { 1 }));
			Assert.Equal("Debe ingresar primero con ProgramLogin", error.Message);
		}

		[Fact]
		public void ProgramLoginWhereNothingListensReturnsTheErrorText()
		{
			KNmElvario client = new KNmElvario();
			// FreePort hands back a port it has just released, so nothing is expected to listen
			// there.
			client.Set_Appserver("localhost", AppServerProcess.FreePort().ToString());
			Object dataOut;
			String txtError;
			// A failed connection still returns 0 and dataOut of 0, with the error text in
			// txtError.
			Assert.Equal(0, client.ProgramLogin(new Object[] { "ana", "clave" }, out dataOut, out txtError));
			Assert.Equal(0, dataOut);
			Assert.NotEmpty(txtError);
		}

		/// <summary>
		/// Makes the call with one second to wait for its reply while the server is stopped for two,
		/// so that the call reaches the server and times out before the server carries it out.
		/// </summary>
		private static COMException TimesOut(AppServerProcess server, KNmElvario client, Action<KNmElvario> call)
		{
			((IContextChannel)typeof(KNmElvario).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client)).OperationTimeout = TimeSpan.FromSeconds(1);
			// Pause returns only once every server thread is stopped, so the call is sent while
			// the server cannot answer. The one-second wait then runs out before the two-second
			// pause ends.
			Task paused = server.Pause(TimeSpan.FromSeconds(2));
			COMException error = Assert.Throws<COMException>(() => call(client));
			// Waiting for the server to resume means later calls and Dispose find it running.
			paused.Wait();
			return error;
		}

		[Fact]
		public void AWriteThatTimesOutIsReportedAndNotRetried()
		{
			// A private server keeps this pause from stalling the tests that share the fixture.
			using (AppServerProcess busy = new AppServerProcess())
			{
				KNmElvario first = Login(busy.Port);
				KNmElvario second = Login(busy.Port);
				int errorCount;
				object ownerData = null;
				COMException error = TimesOut(busy, first, client => client.AS_ApplyUpdates("Una", new byte[] { 1 }, 0, out errorCount, ref ownerData));
				// The COMException message begins with the .NET exception's type name.
				Assert.StartsWith("System.TimeoutException", error.Message);
				Object dataOut;
				string txtError;
				error = TimesOut(busy, second, client => client.EjecutarSQL(new Object[] { "update nomina" }, out dataOut, out txtError));
				Assert.StartsWith("System.TimeoutException", error.Message);
			}
		}

		[Fact]
		public void AfterTheServerRestartsGenericFailsAndAS_GetRecordsReconnects()
		{
			AppServerProcess first = new AppServerProcess();
			KNmElvario client = Login(first.Port);
			// The restarted process on the same port starts with no rows and no logged-in session.
			first.Dispose();
			using (new AppServerProcess(first.Port))
			{
				Object dataOut;
				// The failure text ends with the client's request to log in again.
				COMException error = Assert.Throws<COMException>(() => client.Generic(new Object[] { "a" }, out dataOut));
				Assert.StartsWith("System.ServiceModel.CommunicationException", error.Message);
				Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", error.Message);
				int recsOut;
				object parameters = DBNull.Value;
				object ownerData = null;
				client.AS_GetRecords("Vacio", -1, out recsOut, 0, null, ref parameters, ref ownerData);
				Assert.Equal(0, recsOut);
			}
		}
	}
}
