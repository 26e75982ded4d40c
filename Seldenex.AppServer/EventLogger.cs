using System;
using System.Text;
using log4net;

namespace Seldenex.AppServer
{
	/// <remarks>
	/// Simple event logger that will be exported to clients of the application server
	/// as a remoted type that implements the delayed strong-named CommonEventSink.snk.
	/// Any events occuring on a given server instance will be captured by the 
	/// DefaultServer.Logger_Handler() method and then dispatched to the AppServer 
	/// which will enumerate the entire list of IEventSubscriber's and call 
	/// their Handle_Publish();
	/// 
	/// Event log information is persisted in the Shell.log.config [Event] category.
	/// </remarks>
	public class EventLogger : System.MarshalByRefObject
	{
		private static readonly ILog Log = LogManager.GetLogger("Seldenex.AppServer");

	    public EventLogger() { }

		public void LogEvent( string EventType, object[] args )
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "Event <{0}> Received: ", EventType );
            // Each argument follows a space, so output reads "Event <X> Received:  a b". A null
            // element prints as empty, but a null args array throws.
            foreach( object ob in args )
                sb.AppendFormat( " {0}", ob );
			// The whole event goes out as one Info line.
			Log.Info( sb.ToString() );
		}
	}
}
