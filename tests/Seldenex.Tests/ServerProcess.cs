using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Seldenex.AppServer;

namespace Seldenex.Tests
{
	/// <summary>
	/// Runs AppServer.exe from a copy of the runnable folder, as its user starts it, with free
	/// ports; the test may edit the copy's configuration and applications before the start.
	/// </summary>
	public class ServerProcess : IDisposable
	{
		public readonly string Folder;
		public readonly int AdminPort = FreePort();
		public readonly int LoggingPort = FreePort();
		public readonly XmlDocument Config = new XmlDocument();
		public Process Process;
		public string Output = "";

		public ServerProcess()
		{
			Folder = Path.Combine(Path.GetTempPath(), "appserver-" + Guid.NewGuid().ToString("N"));
			Copy(new DirectoryInfo(RunDir), Folder);
			Directory.CreateDirectory(Path.Combine(Folder, "applications"));
			// Each shipped application gets a port of its own
			foreach (string config in Directory.GetFiles(Path.Combine(Folder, "applications"), "app.config", SearchOption.AllDirectories))
				File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "port=\"\\d+\"", m => "port=\"" + FreePort() + "\""));
			// The tests' own application types live in this assembly
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Seldenex.Tests.dll"), Path.Combine(Folder, "Seldenex.Tests.dll"));
			Config.Load(ConfigFile);
			XmlElement instance = Instance;
			instance.SetAttribute("adminPort", AdminPort.ToString());
			instance.SetAttribute("loggingPort", LoggingPort.ToString());
			((XmlElement)instance.SelectSingleNode("applicationLog/appender/sink")).SetAttribute("value", "tcp://localhost:" + LoggingPort + "/LoggingSink");
		}

		public static string RunDir
		{
			get
			{
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (!File.Exists(Path.Combine(dir.FullName, "Seldenex.sln")))
					dir = dir.Parent;
				return Path.Combine(dir.FullName, "bin");
			}
		}

		string ConfigFile
		{
			get { return Path.Combine(Folder, "AppServer.exe.config"); }
		}

		public XmlElement Instance
		{
			get { return (XmlElement)Config.SelectSingleNode("/configuration/appServer/serverInstance"); }
		}

		/// <summary>
		/// Adds an application folder with the given app.config body inside /configuration.
		/// </summary>
		public string AddApplication(string name, string applicationXml)
		{
			string dir = Path.Combine(Folder, "applications", name);
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "app.config"), "<configuration>" + applicationXml + "</configuration>");
			return dir;
		}

		/// <summary>
		/// The port that an application's app.config gives.
		/// </summary>
		public int ApplicationPort(string name)
		{
			return int.Parse(Regex.Match(File.ReadAllText(Path.Combine(Folder, "applications", name, "app.config")), "port=\"(\\d+)\"").Groups[1].Value);
		}

		public void AddApplicationType(string name, string assembly, string type)
		{
			XmlElement e = Config.CreateElement("applicationType");
			e.SetAttribute("name", name);
			e.SetAttribute("assembly", assembly);
			e.SetAttribute("type", type);
			Config.SelectSingleNode("/configuration/appServer/applicationTypes").AppendChild(e);
		}

		public static Process Run(string folder, string fileName, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
			info.WorkingDirectory = folder;
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			return Process.Start(info);
		}

		/// <summary>
		/// Starts mono AppServer.exe -r and waits until the admin port answers.
		/// </summary>
		public ApplicationServer Start()
		{
			Launch("mono", "AppServer.exe -r");
			WaitForPort(AdminPort, Process);
			// The admin port opens before the applications load
			ApplicationServer server = ApplicationServer.GetApplicationServer(Environment.MachineName, AdminPort);
			int folders = Directory.GetFiles(Path.Combine(Folder, "applications"), "app.config", SearchOption.AllDirectories).Length;
			Eventually(() => server.Applications.Count >= folders);
			return server;
		}

		/// <summary>
		/// Starts the server's command without waiting for it, as under ip netns exec.
		/// </summary>
		public void Launch(string fileName, string arguments)
		{
			Config.Save(ConfigFile);
			Process = Run(Folder, fileName, arguments);
			Process.OutputDataReceived += (s, e) => { lock (this) Output += e.Data + "\n"; };
			Process.ErrorDataReceived += (s, e) => { lock (this) Output += e.Data + "\n"; };
			Process.BeginOutputReadLine();
			Process.BeginErrorReadLine();
		}

		public static void WaitForPort(int port, Process process)
		{
			DateTime end = DateTime.Now.AddSeconds(60);
			while (DateTime.Now < end)
			{
				if (process != null && process.HasExited)
					throw new InvalidOperationException("The server exited with code " + process.ExitCode);
				try
				{
					using (TcpClient c = new TcpClient("localhost", port))
						return;
				}
				catch (SocketException)
				{
					Thread.Sleep(200);
				}
			}
			throw new TimeoutException("Nothing answers on port " + port);
		}

		public string StartupLog
		{
			get { return File.ReadAllText(Path.Combine(Folder, "MonoAppServer-Unix-startuplog.txt")); }
		}

		public string ServerLog
		{
			get { return File.ReadAllText(Path.Combine(Folder, "logs", "server.log")); }
		}

		/// <summary>
		/// Presses Enter, as the console user does, and waits for the exit.
		/// </summary>
		public int Stop()
		{
			Process.StandardInput.WriteLine();
			if (!Process.WaitForExit(20000))
				Process.Kill();
			Process.WaitForExit();
			return Process.ExitCode;
		}

		public void Dispose()
		{
			if (Process != null && !Process.HasExited)
				Stop();
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}

		/// <summary>
		/// Polls until condition holds, for at most 20 seconds.
		/// </summary>
		public static bool Eventually(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Thread.Sleep(250);
			}
			return true;
		}

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static void Copy(DirectoryInfo source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (FileInfo f in source.GetFiles())
				f.CopyTo(Path.Combine(target, f.Name));
			foreach (DirectoryInfo d in source.GetDirectories())
			{
				if (d.Name != "logs")
					Copy(d, Path.Combine(target, d.Name));
			}
		}
	}
}
