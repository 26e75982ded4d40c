/*
 * Builds a ServerConfiguration from the XML section that the .NET configuration system passes to
 * Create; any construction error is printed to the console and then rethrown to the caller.
 */
using System;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Xml;


namespace Seldenex.AppServer.Configuration
{
	/// <summary>
	/// Instantiates a ServerConfiguration instance and returns it.
	/// </summary>
	public class AppServerSectionHandler : System.Configuration.IConfigurationSectionHandler
	{

		public AppServerSectionHandler()
		{ }

		#region IConfigurationSectionHandler Members

		/// <summary>
		/// parent and configContext are ignored; each call builds a new object from section alone.
		/// </summary>
		public object Create(object parent, object configContext, XmlNode section)
		{
			try
			{
                return new ServerConfiguration(section);
			}
			catch(Exception e)
			{
                Console.WriteLine("Error in application server configuration: " + e);
                throw e;
			}
		}

		#endregion
	}
}
