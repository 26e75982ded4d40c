using System;
using System.Security;
using System.Configuration;
using System.Reflection;
using System.Runtime.Remoting;
using System.Xml; 
using Seldenex.Configuration;
using Seldenex.AppServer.Configuration;

namespace Seldenex.AppServer.Logging
{
	/// <remarks>
	/// Server instance logging management classes. Each server instance will create
	/// and dispose the singleton instance of the logServer object. All logger objects
	/// are shared by a single logServer so that local and distributed log handling is
	/// consistent across all application domains.
	/// 
	/// Logging Scenario Requirements
	/// 1) All available loggers will be executed when logging a message.
	/// 2) Hierarchical loggers should be supported (e.g. App.*).
	/// 3) Modular configuration must be supported (e.g. filesystem, http, server).
	/// 4) Loggers must be able to be dynamically enabled or disabled.
	/// 5) Logging may be appended (by another logger) across all application domains.
	/// 6) A client may also append logging information by broadcasting the information to all listening servers.
	/// 
	/// Logger Requirements
	/// 1) Logging may occur in remote threads. All parameters must be serializable.
	/// 2) CRITICAL - The logging process may not request updates to the underlying user interface objects directly.
	/// 3) Logging may use common log device objects (e.g. Web Service or RDBMS connections)
	/// 4) Log records may include information about the current and originating threads.
	/// 
	///	App.[UUID]					LoggingSink
	/// App.[ApplicationName].*
	/// App.[UUID]
	/// </remarks>
	public class LogServer
	{
		XmlDocument AppLogConfigXml;
		public LogService LogService;

		/// <summary>
		/// Start the log server for this process.
		/// </summary>
		/// <remarks>
		/// The common logger instance for all processes on a single physical server. 
		/// Called by StartLogServer to create the single instance of the log server.
		/// </remarks>
		public static LogServer StartLogServer( ServerInstanceConfig InstanceConfig )
		{	
			return new LogServer( InstanceConfig );
		} 

		private LogServer( ServerInstanceConfig InstanceConfig )
		{
			// setup a new app domain so that all AssemblyCommon referenced types use
			// the right LogService instance
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = Environment.CurrentDirectory;
			setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

			AppDomain domain = AppDomain.CreateDomain( "LogServerDomain", null, setup );
			ObjectHandle handle = domain.CreateInstance( typeof(LogServer).Assembly.FullName, 
                                                    typeof(LogService).FullName,
                                                    false,
                                                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                                                    null,
                                                    new object[] { InstanceConfig },
                                                    null,
                                                    null,
                                                    null );
			if( handle == null )
				throw new InvalidOperationException( "LogService CreateInstance failed" );
			LogService = (LogService) handle.Unwrap();
			LogService.RegisterRemoteChannel();

			// read the application log configuration file and configure log4net
			AppLogConfigXml = LogUtil.ImportLogConfig(InstanceConfig.AppLogConfig);
			log4net.Config.XmlConfigurator.Configure(AppLogConfigXml.DocumentElement);
		}

		/// <summary>
		/// Register an application instance with the log service.
		/// </summary>
		/// <remarks>
		/// Each application domain calls this method to configure and register a 
		/// LoggingSink instance for it's application.  The name is known as an application
		/// category name and will be used by all calls to LogManager.GetLogger.
		/// 
		/// XmlNode logger = LogService.AddLoggingApplication( "Application1" , null );
		/// ILog logger = LogManager.GetLogger( new Type( this ) );
		/// 
		/// Appenders and loggers are configured by the ConfigLoggerNode.  This is simply 
		/// an xmlnode that represents the section of the application config file for
		/// the logging system (log4net Configuration Handler).
		/// 
		/// <configSection name="log4net" type="log4net.Config.Log4NetConfigurationSectionHandler,Log4Net" />
		/// 
		/// see the application.log.config and server.log.config for examples.
		/// </remarks>
		/// <param name="ApplicationName">The category name for your application logger.</param>
		/// <param name="ConfigLoggerNode">The properties to configure on the underlying logger.</param>
		/// <returns>The category name for your application logger.</returns> 
		public string AddLoggingApplication( string ApplicationName, ConfigEntry ConfigLoggerNode )
		{
			string Name = "App." + ApplicationName;

			XmlNode logger = AppLogConfigXml.DocumentElement.SelectSingleNode(string.Concat("logger[@name='", Name, "']"));
			if(logger != null)
				logger.ParentNode.RemoveChild(logger);

			XmlNode parent = AppLogConfigXml.DocumentElement;
			XmlElement newLogger = AppLogConfigXml.CreateElement("logger");
			newLogger.SetAttribute("name", Name );
			parent.AppendChild( newLogger );

			if( ConfigLoggerNode == null )
			{
				// Default - log all to the remotingAppender
				newLogger.InnerXml = "<level value=\"ALL\" />" +
									  "<appender-ref ref=\"RemotingAppender\" />";
			}
			else 
			{
				foreach( XmlNode child in ConfigLoggerNode.AsXmlNode().ChildNodes )
				{
					newLogger.AppendChild( AppLogConfigXml.ImportNode( child, true ) );
				}
			}

			log4net.Config.XmlConfigurator.Configure( AppLogConfigXml.DocumentElement );

			return Name;
		}
	}
}
