using System;
using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Creates a WCF session channel to the app server at net.tcp://host:port/ followed by the
	/// contract's name without its leading I, for example net.tcp://host:8731/KNmElvarioWCF.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string host, string port)
		{
			EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name.Substring(1));
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
		}
	}
}
