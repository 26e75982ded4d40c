using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Messaging;

using log4net;

using Seldenex.Configuration;

namespace Seldenex.AppServer
{
	/// <summary>
	/// Base of every hosted application: the server creates it from an applicationType, configures
	/// it with its folder and app.config, then loads it.
	/// </summary>
	public class ApplicationBase : MarshalByRefObject
	{
		private ApplicationServer _AppServer;
		private DirectoryInfo _BaseDir;
		private ConfigEntry _Config;
		private ApplicationLog _Log;
		private string _Name;
		private string _Type;
		private bool _Loaded;

		public ApplicationBase()
		{
		}

		public override object InitializeLifetimeService()
		{
			// Lives as long as the server hosts it.
			return null;
		}

		/// <summary>
		/// Reads the name and type from /configuration/application and registers the
		/// application's logger with the log server.
		/// </summary>
		public virtual void Configure(ApplicationServer server, DirectoryInfo BaseDir, ConfigEntry Config)
		{
			_AppServer = server;
			_BaseDir = BaseDir;
			_Config = Config;
			_Name = Config.ReadSetting("/configuration/application/@name");
			_Type = Config.ReadSetting("/configuration/application/@type");
			_Log = new ApplicationLog(LogManager.GetLogger(server.LogServer.AddLoggingApplication(_Name, null)));
		}

		public virtual void Load()
		{
			_Loaded = true;
			_Log.Info("Application loaded: " + _Name);
		}

		public virtual void Unload()
		{
			_Loaded = false;
			_Log.Info("Application unloaded: " + _Name);
		}

		public virtual void Reload()
		{
			Unload();
			Load();
		}

		public bool Loaded
		{
			get { return _Loaded; }
		}

		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		/// The applicationType name the application was created from.
		/// </summary>
		public string Type
		{
			get { return _Type; }
		}

		public string BaseDirectory
		{
			get { return _BaseDir.FullName; }
		}

		public ApplicationServer AppServer
		{
			get { return _AppServer; }
		}

		public ApplicationLog Log
		{
			get { return _Log; }
		}

		/// <summary>
		/// Runs work, which calls into the application's own domain, without the caller's
		/// security session in the logical call context: that domain cannot load its type.
		/// </summary>
		protected static object OutsideCallContext(Func<object> work)
		{
			object session = CallContext.GetData("Security.SessionID");
			CallContext.FreeNamedDataSlot("Security.SessionID");
			try
			{
				return work();
			}
			finally
			{
				if (session != null)
					CallContext.SetData("Security.SessionID", session);
			}
		}

		public ApplicationDirectory GetApplicationDirectory()
		{
			return new ApplicationDirectory(_BaseDir);
		}

		/// <summary>
		/// An application that runs in the server's domain has loaded its own type's assembly;
		/// applications with a domain of their own list that domain's assemblies.
		/// </summary>
		public virtual IApplicationAssembly[] GetLoadedAssemblies()
		{
			return new IApplicationAssembly[] { new ApplicationAssembly(GetType().Assembly) };
		}

		/// <summary>
		/// The roles named in app.config's /configuration/application/roles; null when none.
		/// </summary>
		public string[] GetPublishedRoles()
		{
			ConfigEntry[] roles = _Config.SelectEntries("/configuration/application/roles/role");
			if (roles == null)
				return null;

			ArrayList names = new ArrayList();
			foreach (ConfigEntry role in roles)
				names.Add(role.ReadSetting("@name"));
			return (string[])names.ToArray(typeof(string));
		}
	}
}
