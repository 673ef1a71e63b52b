/*
 * Declares the COM-visible contract, with a fixed GUID, for the named service operations.
 * KNmElvario implements it by handing each member to a WCF channel.
 */
using System;
using System.Runtime.InteropServices;


namespace KNmElvarioBD
{
    [ComVisible(true)]
	[Guid("FD893C76-A913-48A0-8D07-7D06F37EF9DE")]
	public interface IKNmElvario 
	{
		/// <summary>
		/// Must run before any other member, because it creates the channel.
		/// </summary>
		void Set_Appserver(string host, string port);
		int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
		int Generic(Object pDataIN, out Object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
		int GenerarRMT(Object pDataIN);
		void AsignaEmpresa(Object pDataIN);
		int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
	}
}
