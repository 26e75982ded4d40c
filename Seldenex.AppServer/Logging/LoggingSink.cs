using log4net;
using log4net.Core;
using log4net.Appender;

namespace Seldenex.AppServer.Logging
{
	/// <summary>
	/// Stub class exported to all active AppDomains and 3rd party loggers. 
	/// </summary>
	/// <remarks>
	/// This class exports a single method that allows the current logger hierarchy
	/// to defer all logging to the shared LogServer object. A consequence of this 
	/// is that the logger hierarchy and root logger configuration must be persisted
	/// in the file system by logServer prior to exporting this class to remote logging
	/// clients.
	/// </remarks>
	public class LoggingSink : System.MarshalByRefObject, RemotingAppender.IRemoteLoggingSink
	{
		/// <summary>
		/// This logger is used only to reach the repository. Each event keeps its own logger name
		/// and level.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger( typeof(LogServer) );

		public LoggingSink()
		{
		}

		/// <summary>
		/// A null lease never expires on a timeout, so the sink lives until it is disconnected.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			// allow lifetime control by client
			return null;
		}

		public void LogEvents( LoggingEvent[] events )
		{
			// A null events array throws here.
			for ( int i = 0; i < events.Length; i++)
			{
				log.Logger.Repository.Log( events[i] );
			}
		}
	}
}
