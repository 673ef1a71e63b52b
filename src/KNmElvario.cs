/*
 * Exposes a COM object that hands its provider calls and named operations to a sessionful WCF
 * channel created by Set_Appserver. Callers call Set_Appserver and then ProgramLogin first,
 * because a reconnect replays the host, port and login input kept from those two calls. Each
 * method turns service errors into a COMException: a FaultException keeps only its text, while
 * timeouts and other failures get the exception type name in front. On a CommunicationException
 * some methods rebuild the channel, log in again through InicializaServer and repeat the call
 * once; the others only report the error.
 */
using System;
using System.Runtime.InteropServices;
using KNmElvarioBD.ServiceReference;
using System.ServiceModel;

namespace KNmElvarioBD
{
    /// <summary>
    /// AutoDual and the ProgId let COM clients create this class by name and call its members
    /// directly, including the AS_ members of Midas.IAppServer.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("004F0AED-05A0-4A43-A56E-D00CD3DAF30C")]
    [ProgId("KNmElvarioBD.KNmElvario")]
	public class KNmElvario: IKNmElvario, Midas.IAppServer, System.IDisposable
	{
		/// <summary>
		/// Channel to the service, null until Set_Appserver runs. Any earlier call then ends in a
		/// NullReferenceException, which the catch-all branch reports as a COMException.
		/// </summary>
		private IKNmElvarioWCF com;
		/// <summary>
		/// Fixed session-expired text, appended to the exception type name when a call times out or
		/// cannot reach the service and no retry is made.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Input of the last ProgramLogin, kept so that InicializaServer can log in again with the
		/// same data after a reconnect.
		/// </summary>
		private Object g_data_in;
		/// <summary>
		/// Receive the outputs of the replayed login. Only g_Txterror is read, as the COMException
		/// text when that login returns 1.
		/// </summary>
		private Object g_data_out;
		private String g_Txterror;
		/// <summary>
		/// Host and port from the last Set_Appserver, reused on each reconnect.
		/// </summary>
		private String g_host;
		private String g_port;
		
		
		
		/// <summary>
		/// Leaves the channel unset; COM creation uses this parameterless constructor, and
		/// Set_Appserver supplies the endpoint afterwards.
		/// </summary>
		public  KNmElvario()
		{
		}

		/// <summary>
		/// Set_Appserver aborts the current channel and builds a new one, and the fresh session
		/// knows no earlier login, so ProgramLogin is replayed with g_data_in. Only a result of 1
		/// counts as failure. A replayed login that itself hits a communication error or timeout
		/// returns 0, and the caller goes on to its repeat.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_host, g_port);
			
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new COMException(g_Txterror);
			}
		}

		
		/// <summary>
		/// Catch order matters here and in every method below: FaultException derives from
		/// CommunicationException, so listing it later would send service faults into the reconnect
		/// branch.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			try 
			{
				object aux = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than an empty one.
                return aux == null ? DBNull.Value : aux;
			} 
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			}
			catch (System.ServiceModel.CommunicationException) 
			{
				// Reconnects and repeats once. An exception from InicializaServer or from the
				// second call leaves the method unwrapped, because sibling catch blocks do not
				// catch it.
				InicializaServer();
				object aux = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return aux == null ? DBNull.Value : aux;
			}
			catch (System.TimeoutException except) 
			{
				// Not retried: the server may already have applied the delta.
				throw new System.Runtime.InteropServices.COMException(except.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}

		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// A null CommandText becomes "" and a DBNull Params becomes "", so neither reaches the
			// service as null or DBNull.
			if (CommandText == null)
				CommandText = "";
			if (Params is System.DBNull)
				Params = "";

		    object[] ArrParams;
            // The service takes an array. An Object[] goes as is and any other value is wrapped:
            // Params = 5 gives {5}, and a DBNull Params (already "") gives {""}.
            if (Params is System.Object[] && !(Params is System.DBNull))
                ArrParams = (System.Object[])Params;
            else
            {
                ArrParams = new Object[1];
                ArrParams[0] = Params;
            }

		    try
			{
			    object aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrParams, ref OwnerData);
				// Params is reset to "" after every successful call; whatever the service writes
				// back into ArrParams is not copied to the caller.
				Params = "";
	    		return aux;
		    }
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			}
			catch (System.ServiceModel.CommunicationException) 
			{
				InicializaServer();
				object aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrParams, ref OwnerData);
				Params = "";
    			return aux;
			}
			catch (System.TimeoutException) 
			{
				// Unlike the other provider calls, a timeout here also reconnects and repeats the
				// read.
				InicializaServer();
				object aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrParams, ref OwnerData);
				Params = "";
    			return aux;  				   
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}
		}
	


		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] ArrData;
            // A non-DBNull Data must already be an Object[]. The cast runs before the try, so any
            // other type throws an InvalidCastException that is not wrapped. DBNull becomes {""}.
            if (!(Data is System.DBNull))
                ArrData = (System.Object[])Data;
            else
            {
                ArrData = new Object[1];
                ArrData[0] = "";
            }
			try
			{
				return com.AS_DataRequest(ProviderName, ArrData);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			}
			catch (System.ServiceModel.CommunicationException) 
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, ArrData);
			}
			catch (TimeoutException except) 
			{
				throw new System.Runtime.InteropServices.COMException(except.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}

		}

		/// <summary>
		/// Takes no input to adapt, and uses the same error mapping and single reconnect-and-repeat
		/// as AS_DataRequest.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException) 
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException except) 
			{
				throw new System.Runtime.InteropServices.COMException(except.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}
		}

		/// <summary>
		/// ProviderName and OwnerData go through untouched, with OwnerData passed by reference so
		/// the service's value reaches the caller.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException) 
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException except) 
			{
				throw new System.Runtime.InteropServices.COMException(except.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}

		}

		/// <summary>
		/// Row is forwarded without the DBNull or array handling that AS_DataRequest applies to its
		/// data.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException) 
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException except) 
			{
				throw new System.Runtime.InteropServices.COMException(except.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}

		}

		/// <summary>
		/// Unlike the other AS_ calls, a communication error is not retried here; it becomes a
		/// COMException carrying only its text.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			}
			catch (TimeoutException except) 
			{
				throw new System.Runtime.InteropServices.COMException(except.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}
		}


		
		public void Set_Appserver(string host, string port)
		{

			// These are stored before the channel is replaced, so a later reconnect uses them even
			// if building this channel throws.
			g_host = host;
			g_port = port;
		    // Keeps the two values for reconnects and replaces the channel every time, aborting the
		    // old one. Any call made afterwards uses the new session, so a login is needed again.
		    if (com != null)
		        ((System.ServiceModel.IClientChannel)com).Abort();
		    com = new KactusDiscovery.ServiceWrapper<IKNmElvarioWCF>(host,port).Channel;
		}
		
		
		#region AuxiliarReferencias

		
		public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
		{
			try
			{
				// Stored before the cast, so even an input that fails the cast is what a later
				// reconnect replays.
				g_data_in = p_data_in;
				// A non-array input throws an InvalidCastException, which the catch-all turns into
				// a COMException holding only its message.
				Object[] pDataIN = (System.Object[])p_data_in;
			    Object[] aux;
                int result = com.ProgramLogin(pDataIN, out aux, out p_txtError);
                p_data_out = aux;
				return result;
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			}
			catch (System.ServiceModel.CommunicationException exep) 
			{
				// Communication errors and timeouts are not thrown. The method returns 0,
				// p_data_out holds a boxed 0 and p_txtError holds the exception text.
				p_data_out = 0;
				p_txtError = exep.Message;
				return 0;
			}
			catch (System.TimeoutException exep) 
			{
			    p_data_out = 0;
				p_txtError = exep.Message;
			    return 0;
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.Message);
			}
		}
		#endregion
		#region KNmElvario_Members

		
		public int Generic(Object pDataIN, out Object pDataOUT)
		{
			object[] ArrData;
            // DBNull becomes {""}; any other value must be an Object[]. The cast runs before the
            // try, so a mismatch escapes without wrapping.
            if (pDataIN is System.DBNull)
            {
                ArrData = new Object[1];
                ArrData[0] = "";
            }
            else
                ArrData = (System.Object[])pDataIN;

			 try
			{
                object[] aux;
				int result = com.Generic(ArrData, out aux);
                pDataOUT = aux;
				return result;
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException excep) 
			{
				// There is no reconnect here. For example, a timeout yields
				// "System.TimeoutException" followed directly by the session text, with no space
				// between them.
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + this.Message);
			}
			catch (System.TimeoutException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + excepg.Message);
			}
		}
		
		/// <summary>
		/// From here on, messages put two spaces between the type name and the text, and none of
		/// these calls reconnects.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			}
			catch (System.TimeoutException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + "  " + excepg.Message);
			}
		}
		public void ActualizarSalidas(string pStCodProg)
		{
			try 
			{
			    com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			}
			catch (System.TimeoutException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + "  " + excepg.Message);
			}
		}
		public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
		{
			try
			{
                // The cast sits inside the try, so a non-array input comes back as a COMException
                // naming InvalidCastException; GenerarRMT, AsignaEmpresa and EjecutarSQL behave
                // the same way.
                object[] ArrPrograma = (System.Object[])pArrPrograma;
			     System.Object[] aux;
			    com.BuscarPathProgramaArreglo(ArrPrograma, pStParams, pStTipUsua, pStCodUsua, out aux);
                pDataOUT = aux;
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			}
			catch (System.TimeoutException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + "  " + excepg.Message);
			}
		}
		/// <summary>
		/// Returns the service's integer unchanged.
		/// </summary>
		public int GenerarRMT(Object pDataIN)
		{
			try
			{
				object[] ArrData = (System.Object[])pDataIN;
			 	return com.GenerarRMT(ArrData);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			}
			catch (System.TimeoutException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + "  " + excepg.Message);
			}
		}

		public void AsignaEmpresa(Object pDataIN)
		{
			try
			{
				object[] ArrData = (System.Object[])pDataIN;
				com.AsignaEmpresa(ArrData);
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			}
			catch (System.TimeoutException excep) 
			{
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + "  " + excepg.Message);
			}
		}

		/// <summary>
		/// The only payroll call that reconnects and retries, after a communication error. The input
		/// is cast again inside the retry branch.
		/// </summary>
		public  int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
		{
			try
			{
                object[] inData = (System.Object[])pDataIN;
                object[] outData;
				int result = com.EjecutarSQL(inData, out outData, out pStError);
                pDataOUT =outData;
				return result;
			}
			catch (FaultException exep) 
			{
				throw new System.Runtime.InteropServices.COMException(exep.Message);
			} 
			catch (System.ServiceModel.CommunicationException) 
			{
				// The repeat runs on a fresh session opened by InicializaServer. An exception from
				// the reconnect or from the repeat escapes without COMException wrapping.
				InicializaServer();
				object[] inData = (System.Object[])pDataIN;
                object[] outData;
			    int result = com.EjecutarSQL(inData, out outData, out pStError);
                pDataOUT = outData;
                return result;
			}
			catch (System.TimeoutException excep) 
			{
				// Not retried: the server may still carry out the statement.
				throw new System.Runtime.InteropServices.COMException(excep.GetType().FullName + "  " + this.Message);
			} 
			catch (Exception excepg) 
			{
				throw new System.Runtime.InteropServices.COMException(excepg.GetType().FullName + "  " + excepg.Message);
			}
		}							
		#endregion

	    /// <summary>
	    /// A faulted channel is aborted, because Close on a faulted WCF channel throws. Any other
	    /// state gets a graceful Close.
	    /// </summary>
	    public void Dispose()
	    {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
					((System.ServiceModel.IClientChannel)com).Abort();
				else
					((System.ServiceModel.IClientChannel)com).Close();
            }
	    }

	    private void OnChannelFaulted(object sender, EventArgs e)
	    {
	    }
	}
}
