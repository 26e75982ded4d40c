using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

using Mono.WebServer;

using Seldenex.Configuration;

namespace Seldenex.AppServer.WebServer
{
	/// <summary>
	/// Serves its folder as an ASP.NET application, in a domain made by Mono's hosting with XSP's
	/// application host, on the port and virtual directories that its app.config gives:
	/// &lt;application port="8080"&gt;&lt;virtualDirectory vpath="/" path="."/&gt;&lt;/application&gt;
	/// </summary>
	public class WebApplication : ApplicationBase, IWebApplication
	{
		private int _Port;
		private VirtualDirectory[] _VirtualDirectories;
		// Each virtual directory's ASP.NET domain, with the WebHost serving it
		private Hashtable _Domains = new Hashtable();

		public WebApplication()
		{
		}

		public override void Configure(ApplicationServer server, DirectoryInfo BaseDir, ConfigEntry Config)
		{
			base.Configure(server, BaseDir, Config);
			_Port = int.Parse(Config.ReadSetting("/configuration/application/@port"));

			ArrayList directories = new ArrayList();
			ConfigEntry[] entries = Config.SelectEntries("/configuration/application/virtualDirectory");
			if (entries == null)
				directories.Add(new VirtualDirectory("/", BaseDirectory));
			else
			{
				foreach (ConfigEntry entry in entries)
					directories.Add(new VirtualDirectory(entry.ReadSetting("@vpath"), Path.GetFullPath(Path.Combine(BaseDirectory, entry.ReadSetting("@path", ".")))));
			}
			_VirtualDirectories = (VirtualDirectory[])directories.ToArray(typeof(VirtualDirectory));
		}

		public override void Load()
		{
			OutsideCallContext(StartHosts);
			Log.Info(string.Format("Serving {0} on port {1}", BaseDirectory, _Port));
			base.Load();
		}

		object StartHosts()
		{
			foreach (VirtualDirectory directory in _VirtualDirectories)
			{
				// Mono's hosting makes the ASP.NET domain; this server's values are set on it, so
				// that a site in it finds its own server.
				AppDomain domain = ((BaseApplicationHost)ApplicationHost.CreateApplicationHost(typeof(XSPApplicationHost), directory.vPath, directory.Path)).Domain;
				domain.SetData("AppServer.AdminPort", AppServer.InstanceConfig.AdminPort);
				domain.SetData("AppServer.InstanceName", AppServer.InstanceConfig.InstanceName);
				WebHost host = (WebHost)domain.CreateInstanceFromAndUnwrap(typeof(WebHost).Assembly.Location, typeof(WebHost).FullName);
				host.Start(_Port, directory.vPath, directory.Path);
				_Domains[domain] = host;
			}
			return null;
		}

		public override void Unload()
		{
			base.Unload();
			foreach (AppDomain domain in _Domains.Keys)
				AppDomain.Unload(domain);
			_Domains.Clear();
		}

		/// <summary>
		/// The assemblies of its ASP.NET domains; none while unloaded.
		/// </summary>
		public override IApplicationAssembly[] GetLoadedAssemblies()
		{
			ArrayList assemblies = new ArrayList();
			foreach (WebHost host in _Domains.Values)
				assemblies.AddRange((IApplicationAssembly[])OutsideCallContext(() => host.GetLoadedAssemblies()));
			return (IApplicationAssembly[])assemblies.ToArray(typeof(IApplicationAssembly));
		}

		public int Port
		{
			get { return _Port; }
		}

		public IVirtualDirectory[] VirtualDirectories
		{
			get { return _VirtualDirectories; }
		}

		/// <summary>
		/// The web services (.asmx) of the application's folder, by path relative to it.
		/// </summary>
		public string[] GetWebServices()
		{
			ArrayList services = new ArrayList();
			foreach (string file in Directory.GetFiles(BaseDirectory, "*.asmx", SearchOption.AllDirectories))
				services.Add(file.Substring(BaseDirectory.Length).TrimStart(System.IO.Path.DirectorySeparatorChar));
			return (string[])services.ToArray(typeof(string));
		}
	}

	/// <summary>
	/// A virtual path served from a physical folder.
	/// </summary>
	public class VirtualDirectory : MarshalByRefObject, IVirtualDirectory
	{
		private string _vPath;
		private string _Path;

		public VirtualDirectory(string vPath, string Path)
		{
			_vPath = vPath;
			_Path = Path;
		}

		public string vPath
		{
			get { return _vPath; }
		}

		public string Path
		{
			get { return _Path; }
		}

		/// <summary>
		/// The serving process: the application server's own.
		/// </summary>
		public ProcessInfo GetProcessInfo()
		{
			Process p = Process.GetCurrentProcess();
			return new ProcessInfo(p.StartTime, DateTime.Now - p.StartTime, p.Id, 0, ProcessStatus.Alive,
				ProcessShutdownReason.None, (int)(p.PeakWorkingSet64 / 1024));
		}
	}
}
