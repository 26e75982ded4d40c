using System;
using System.Configuration.Install;
using System.Collections;
using System.IO;
using System.ServiceProcess;
using System.Runtime.Serialization.Formatters;
using Seldenex.AppServer;
using Mono;

namespace Seldenex.AppServer
{
	/// <summary>
	/// Windows service wrapper; the service name must match the one used at install, since Main
	/// passes the same options to both.
	/// </summary>
	public class ApplicationServerService : ServiceBase
	{
		ApplicationServer server;
		AppServerOptions options;

		ApplicationServerService (AppServerOptions options)
		{
			this.options = options;
		}

		/// <summary>
		/// The server object is kept in a field so it lives as long as the service; construction
		/// alone starts it.
		/// </summary>
		protected override void OnStart (string[] args)
		{
			server = AppServerMain.Run (options);
		}

		/// <summary>
		/// Nothing is released here; the process ending tears the server down.
		/// </summary>
		protected override void OnStop ()
		{
		}

		// Run the server as a service
		public static void Run (AppServerOptions options)
		{
			// Start the server as a service (linux script should be service appservername start)
			ServiceBase.Run (new ApplicationServerService (options));
		}

		// Install the service control manager
		public static void Install (AppServerOptions options)
		{
			ServiceInstaller si = new ServiceInstaller ();
			ServiceProcessInstaller spi = new ServiceProcessInstaller ();

			// The installer is only applied through its parent, so the account must be set on spi
			// before Install runs.
			spi.Account = ServiceAccount.LocalSystem;
			si.Parent = spi;

			si.DisplayName = options.displayName;
			si.ServiceName = options.serviceName;
			si.StartType = ServiceStartMode.Automatic;
			// Install progress and errors are written to install.log in the current directory,
			// which Main sets to the application folder.
			si.Context = new InstallContext("install.log", null);    //allowed options /LogFile, /LogToConsole and /ShowCallStack

			// Install with the executable path and friendly path as parameters
			string assemblypath = Path.Combine (AppDomain.CurrentDomain.SetupInformation.ApplicationBase, AppDomain.CurrentDomain.FriendlyName);
			// Note - the -n and -d parameters are not used by the service, but inserted into the service to allow the service display name and the service name to be modified if the 
			// appserver.conf file is modified. Otherwise the -n and -d parameters from the install would not be able to be updated, if the file was modified.
			// The capability to use file name is not supported because file name is not guaranteed to exist and service names would need to be tweaked
			si.Context.Parameters ["assemblypath"] = string.Format ("\"{0}\" /s -n=\"{1}\" -d=\"{2}\"", assemblypath, options.serviceName, options.displayName);
			// The state dictionary must be non-null; ServiceInstaller records rollback data in it.
			IDictionary state = new Hashtable();
			si.Install (state);
		}

		// Unistall the service control manager
		public static void Uninstall (AppServerOptions options)
		{
			// Only the service name identifies what to remove, so -n must match the name used at
			// install.
			ServiceInstaller si = new ServiceInstaller ();
			ServiceProcessInstaller spi = new ServiceProcessInstaller ();
			si.Parent = spi;

			si.ServiceName = options.serviceName;
			si.Context = new InstallContext("uninstall.log", null);  
			si.Uninstall (null);
		}

	}
}
