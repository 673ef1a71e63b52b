// A plain stand-in for the app server, a .NET Framework WCF back end that these machines lack.
// It hosts IKNmElvarioWCF on net.tcp under Mono and answers each call with values computed from
// what the call sent:
// mono stubs/AppServer/bin/Debug/net48/AppServer.exe PORT USER=PASSWORD [USER=PASSWORD ...]
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KNmElvarioBD.ServiceReference;

namespace AppServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			foreach (string pair in args)
			{
				string[] parts = pair.Split(new char[] { '=' }, 2);
				if (parts.Length == 2)
					AppServer.Users[parts[0]] = parts[1];
			}
			string address = "net.tcp://localhost:" + args[0] + "/KNmElvarioWCF";
			ServiceHost host = new ServiceHost(typeof(AppServer));
			host.AddServiceEndpoint(typeof(IKNmElvarioWCF), new NetTcpBinding(SecurityMode.None), address);
			host.Open();
			foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
				dispatcher.ErrorHandlers.Add(new FaultReply());
			Console.WriteLine("listening on " + address);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>
	/// Mono sends the fault for an exception thrown by an operation without a RelatesTo header, so
	/// the client cannot match it to its request. This builds the fault with that header. An error
	/// outside an operation, such as a reply the client no longer reads, has no request and is
	/// left as it is.
	/// </summary>
	public class FaultReply : IErrorHandler
	{
		public bool HandleError(Exception error)
		{
			return false;
		}

		public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
		{
			if (OperationContext.Current == null)
				return;
			MessageFault content = MessageFault.CreateFault(new FaultCode("Receiver"), error.Message);
			fault = Message.CreateMessage(version, content, "http://www.w3.org/2005/08/addressing/soap/fault");
			fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
		}
	}
}
