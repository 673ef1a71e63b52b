using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace KNmElvarioBD.Tests
{
	/// <summary>
	/// Runs the stand-in app server under mono on a loopback port, with the user ana=clave, until
	/// it is disposed.
	/// </summary>
	public class AppServerProcess : IDisposable
	{
		public readonly int Port;
		private readonly Process process;

		public AppServerProcess() : this(FreePort())
		{
		}

		internal AppServerProcess(int port)
		{
			Port = port;
			string exe = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/AppServer/bin/Debug/net48/AppServer.exe");
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " ana=clave");
			start.RedirectStandardOutput = true;
			ManualResetEventSlim listening = new ManualResetEventSlim();
			process = new Process { StartInfo = start };
			process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.StartsWith("listening")) listening.Set(); };
			process.Start();
			process.BeginOutputReadLine();
			if (!listening.Wait(TimeSpan.FromSeconds(30)))
				throw new TimeoutException("the stand-in app server did not start");
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[DllImport("libc")]
		private static extern int kill(int pid, int signal);

		/// <summary>
		/// Stops the server (SIGSTOP) for the given time and then lets it go on (SIGCONT), as a busy
		/// server would, with its connections kept open.
		/// </summary>
		public Task Pause(TimeSpan time)
		{
			kill(process.Id, 19);
			while (!Stopped())
				Thread.Sleep(10);
			return Task.Delay(time).ContinueWith(delay => kill(process.Id, 18));
		}

		/// <summary>
		/// The kernel stops a process's threads one after another, so a thread may still answer a call
		/// just after the signal is sent; this tells when every thread shows the stopped state (T).
		/// </summary>
		private bool Stopped()
		{
			foreach (string task in Directory.GetDirectories("/proc/" + process.Id + "/task"))
			{
				try
				{
					string stat = File.ReadAllText(Path.Combine(task, "stat"));
					if (stat[stat.LastIndexOf(')') + 2] != 'T')
						return false;
				}
				catch (IOException)
				{
					// the thread has ended
				}
			}
			return true;
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}
