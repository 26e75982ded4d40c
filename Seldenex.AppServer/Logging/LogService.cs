namespace Seldenex.AppServer.Logging {
	using System.IO;
	using System;
	using System.Text;
	using System.Runtime.Remoting.Channels.Tcp;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting;
	using System.Collections;
	using System.Runtime.Serialization.Formatters;
	using System.Xml;
	using System.Data;
	using log4net;
	using log4net.Config;
	using Seldenex.AppServer.Configuration;

	/// <summary>
	/// Exposes remote logging capability and access to the remote log file
	/// </summary>
	public class LogService : MarshalByRefObject {

		// Access to the configuration library
		private ServerInstanceConfig InstanceConfig;

		// Variables
		private XmlDocument ServerLogConfigXml;
		private string _LogFilename;

		// Access Point
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(LogServer));

		/// <summary>
		/// Constructor - initializes the log service from the instance configuration
		/// and imports the server log configuration into an XmlDocument.
		/// </summary>
		internal LogService(ServerInstanceConfig InstanceConfig) {
				this.InstanceConfig = InstanceConfig;
				this.ServerLogConfigXml = LogUtil.ImportLogConfig(InstanceConfig.ServerLogConfig);
		}

        public override object InitializeLifetimeService()
        {
            // Passing in null creates a non-expiring lease.
            return null;
        }

		/// <summary>
		/// Register a remote addressable, singleton instance of the log server
		/// so that clients can add entries to our log files.
		/// </summary>
		public void RegisterRemoteChannel() {
		
				// Construct our channel and related services.
				log4net.Config.XmlConfigurator.Configure(this.ServerLogConfigXml.DocumentElement);

				IDictionary channelProperties = new Hashtable();
			
				// Create a channel on this port
				channelProperties["name"] = "LogChannel";
				channelProperties["port"] = InstanceConfig.LoggingPort;
			
				BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
			
				// Get the log file name and path from the configuration
				this._LogFilename = InstanceConfig.ServerLogConfig.ReadSetting("appender/file/@value", null);

				// Create a channel - Instantiate the TCP channel services
				IChannel chan = new TcpChannel(channelProperties, clientProvider, serverProvider);

				// Register this channel
				ChannelServices.RegisterChannel(chan);
			
				// Instantiat our remote object so that it sits and waits
				// for calls to arrive.  Allow only one instance of log collector
				// in this process.

				try {

						// This object provides the necessary infrastructure to enable
						// client activation of objects that run in a CLR process.  The
						// RemotingConfiguration class also reads and stores the configuration
						// information that is placed into the config file. 
						RemotingConfiguration.RegisterWellKnownServiceType(typeof(LoggingSink), "LoggingSink", WellKnownObjectMode.Singleton);

				} catch (Exception exc) {

						// Output message to console
						Console.WriteLine("The following error occoured in the creation of the log server");
						Console.WriteLine(exc.Message);
						Console.WriteLine(exc.StackTrace);

				}
		}

		/// <summary>
		/// Returns the actual contents of the log file as a System.Data.DataSet
		/// </summary>
		public DataSet GetLogFileAsDataSet() {

				try {

						DataSet ds = new DataSet();
	
						// Read the xml data into the dataset
						// Note: here we hardcode the log4net xsd namespace
						ds.Namespace = "http://logging.apache.org/log4net/LogSchema";
                        ds.ReadXml(new StringReader(GetLogFile()));
						
						return ds;
	
				} catch(Exception e) {
	
						log.Error("Error loading log into dataset", e);
						throw;
				}

		}

        /// <summary>
        /// Returns an XML string wrapped in a root element this can be embedded into a stream to retreive log file
        /// </summary>
        /// <returns></returns>
        public string GetLogFile()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                string logPath = System.Environment.CurrentDirectory + Path.DirectorySeparatorChar + this._LogFilename;

                FileStream s = File.Open(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader f = new StreamReader(s);

                sb.Append("<root xmlns:log4net='http://logging.apache.org/log4net/LogSchema'>");
                sb.Append(f.ReadToEnd());
                sb.Append("</root>");
                f.Close();
                s.Close();
            }
            catch (Exception e)
            {
                log.Error("Get log file error", e);
                throw;
            }

            return sb.ToString();
		}
	}
}
