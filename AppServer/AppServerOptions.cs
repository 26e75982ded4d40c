/*
 * Declares the command-line switches for install, uninstall, console run, service name and display
 * name, which the Mono.GetOptions base class parses, with the default service name suffixed by the
 * platform.
 */
using Mono.GetOptions;
using Seldenex.AppServer.Configuration;

namespace Seldenex.AppServer
{
	public class AppServerOptions : Options
	{
		[Option ("Install as service", 'i')]
		public bool install = false;

		[Option ("Uninstall service", 'u')]
		public bool uninstall = false;

		[Option ("Run in console mode", 'r')]
		public bool run = false;

		[Option ("Service name to install or uninstall", 'n')]
		public string	serviceName = "MonoAppServer";

		[Option ("Display name of service to install", 'd')]
		public string	displayName = "Mono Application Server";

		public AppServerOptions ()
		{
			// Runs before ProcessArgs parses the arguments, so a -n value replaces the whole name
			// and gets no platform suffix.
			serviceName += "-" + ServerConfiguration.GetPlatform ();
			ParsingMode = Mono.GetOptions.OptionsParsingMode.Both;
		}


	}
}
