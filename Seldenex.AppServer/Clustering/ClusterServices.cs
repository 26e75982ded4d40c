namespace Seldenex.AppServer.Clustering
{
	using System;
	using System.Runtime.Remoting;
	using log4net;
	using log4net.Util;
	using System.Collections;
	using System.Xml.Serialization;

	using Seldenex.AppServer.Configuration;

	/// <summary>
	/// Services multicasting cluster activity
	/// </summary>
	public class ClusterServices : MarshalByRefObject , IDisposable {

		private static readonly ILog Log = LogManager.GetLogger("Seldenex.AppServer");

		private ServerInstanceConfig config;
		private MembershipPublisher	publisher;
		private ClusterMembership membership;

		public ClusterServices(ServerInstanceConfig InstanceConfig)
		{
			this.config = InstanceConfig;

			if(config.ClusterEnabled) {

				// Validate our multicast address and throw any errors if needed
				try {
					ValidateUdpAddress(config.mcastGroup.ToString());
				} catch(FormatException e) {
					Log.Fatal("Error starting Cluster Services", e);
					throw;
				}

				// Initialize cluster membership service.
				membership = new ClusterMembership(Log, InstanceConfig);

				// Initialize node information of our host machine
				NodeInfo node = new NodeInfo(Environment.MachineName, InstanceConfig.InstanceName, 1, InstanceConfig.AdminPort);
				
				// Add ourselves to the membership list and log the event to the console
				membership.Register(node);

				Log.Info(String.Format("Joining cluster '{0}' on multicast {1}:{2}.",
							config.ClusterName, 
							config.mcastGroup, 
							config.mcastPort));

				// Annotate our remotely exposed instance with information about _this_ machine
				// and process.  Start publisher on a ThreadPool thread to heartbeat our cluster
				// presence.
				publisher = new MembershipPublisher(Log, config);
	
			} else {
				Log.Info("Clustering is not enabled for this server");
			}
			
		}

		/// <summary>
		///  Returns a configuration hashtable of available machines and configuration; empty
		///  while clustering is not enabled
		/// </summary>
		public Hashtable GetMachines() {
			if(membership == null)
				return new Hashtable();
			return membership.GetMachines();
		}
	
		/// <summary>
		/// Throws an exception if a bad multicast reange is specified
		/// </summary>
		private void ValidateUdpAddress(string address)
		{
			string[] values = address.Split('.');
			
			int x = int.Parse(values[0]);
			
			if ((x < 224) || (x > 239))
				throw new FormatException("Multicast addresses must have the range 224.1.1.1 > 239.x.x.x");
			
			if ( (x == 224) && (int.Parse(values[1]) == 0) && (int.Parse(values[2]) == 0) )
				throw new FormatException("The local network control block cannot be used for multicasting groups");
			
		}

        public void Dispose()
        {
            if (membership != null)
                membership.Dispose();
            if (publisher != null)
                publisher.Dispose();
        }

	}
}
