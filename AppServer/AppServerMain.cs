using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters;
using log4net;
using Seldenex.AppServer;
using Mono;



namespace Seldenex.AppServer
{
	class AppServerMain
	{
		private static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		static AppServerOptions options;

		/// <summary>
		/// Truncates the log on every start, so it only ever holds the latest run; the file name
		/// depends on the parsed service name.
		/// </summary>
		static void BeginStartupLog ()
		{
			StreamWriter sw = File.CreateText (options.serviceName + "-startuplog.txt");
			sw.WriteLine ("Mono Application Server - Startup Log");
			sw.WriteLine ("-------------------------------------");
			sw.Close ();
		}

		static void WriteStartupLog (string s)
		{
			StreamWriter sw = File.AppendText (options.serviceName + "-startuplog.txt");
			sw.WriteLine ("{0}: {1}", DateTime.Now, s);
			sw.Close ();
		}

		#region Entry point main program
		[STAThread]
		static void Main (string[] args)
		{
			// Services start with the system directory as current, so relative files such as the
			// startup log would land there without this.
			Environment.CurrentDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			try {
				// Options must be parsed before any startup log call, because the log file name
				// comes from serviceName.
				options = new AppServerOptions ();		// Process the command line options
				options.ProcessArgs (args);
				BeginStartupLog ();

				bool runAsService = false;
				// The installed command line carries /s, which is left over among the arguments.
				foreach (string parameter in options.RemainingArguments)	// Check for installer or friendly command line
				{
					// Running as service, should start the server object
					if (parameter == "/s") { runAsService = true; }
				}

				if (runAsService) {
					WriteStartupLog ("Running as service");
					// If running as service init service startup stuff
					ApplicationServerService.Run (options);
				} else {
					WriteStartupLog ("Console Mode");
					if (options.install) {
						ApplicationServerService.Install (options);
					} else if (options.uninstall) {
						ApplicationServerService.Uninstall (options);
					} else if (options.run) {
						options.DoAbout ();
						Console.WriteLine ("[ Press Enter to exit ]");
						Run (options);
						Console.ReadLine ();
						WriteStartupLog ("log4net shutdown");
						LogManager.Shutdown (); // Flushes all log buffers from the run
						WriteStartupLog ("Exit");
						// Exits explicitly so background threads started by the server cannot keep
						// the process alive.
						Environment.Exit (0);
					} else {
						options.DoHelp ();
					}
				}

			} catch (Exception e) {
				// If option parsing itself failed, options is null and this write throws instead
				// of logging.
				WriteStartupLog ("Error: " + e.Message);
				WriteStartupLog ("Stack: " + e.StackTrace);

				throw e;
			}
			WriteStartupLog ("Terminating");
		}

		/// <summary>
		/// Creates and returns the server object
		/// </summary>
		public static ApplicationServer Run (AppServerOptions options)
		{
			try {
				WriteStartupLog ("Creating Server Object");
				ApplicationServer server = new ApplicationServer (options.serviceName);
				return server;
			} catch (Exception e) {
				WriteStartupLog ("Startup Error: " + e.Message);
				WriteStartupLog ("Stack: " + e.StackTrace);
				throw;
			}	  		
		}
		#endregion
	}
}
