/*
 * A serializable record of one cluster node: its machine and instance names, resolved IP address,
 * admin port, performance rating and the time of its last status update. The constructor resolves
 * the machine name through DNS and stamps the current local time. UpdatePerfRating replaces the
 * rating and refreshes that timestamp together, so the timestamp reflects the latest rating
 * change.
 */
namespace Seldenex.AppServer.Clustering
{
	using System;
	using System.Net;
	using log4net;
	using log4net.Util;
	using System.Xml.Serialization;

	#region Class NodeInfo

	[Serializable()]
	public class NodeInfo
	{

		#region Properties

		private String _MachineName;
		private String _InstanceName;
		private IPAddress _Addr;
		private DateTime _LastStatusUpdate;
		private double _PerfRating;
		private int _AdminPort;

		public String MachineName
		{
			get { return _MachineName; }
			set { _MachineName = value; }
		}

		public String InstanceName
		{
			get { return _InstanceName; }
			set { _InstanceName = value; }
		}

		public int AdminPort
		{
			get { return _AdminPort; }
			set { _AdminPort = value; }
		}

		public IPAddress Addr
		{
			get { return _Addr; }
			set { _Addr = value; }
		}

		public DateTime LastStatusUpdate
		{
			get { return _LastStatusUpdate; }
			set { _LastStatusUpdate = value; }
		}

		public double PerfRating
		{
			get { return _PerfRating; }
			set { _PerfRating = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Only the first entry of the DNS lookup's address list is kept, so on a host with several
		/// addresses the choice follows the resolver's order; a failed lookup throws out of the
		/// constructor.
		/// </summary>
		private IPAddress GetIP(String hostName)
		{

			// Dynamically Resolve Host to IP Address
			IPHostEntry ipEntry = Dns.GetHostByName(hostName);

			// Return first IP address
			return ipEntry.AddressList[0];
		}

		public NodeInfo(String MachineName, String InstanceName, double PerfRating, int AdminPort)
		{

			this.MachineName = MachineName;
			this.InstanceName = InstanceName;
			this.Addr = GetIP(MachineName);
			this.LastStatusUpdate = DateTime.Now;
			this.PerfRating = PerfRating;
			this.AdminPort = AdminPort;
		}

		public void UpdatePerfRating(double PerfRating)
		{
			this.PerfRating = PerfRating;
			LastStatusUpdate = DateTime.Now;
		}

		#endregion Methods

	}

}
#endregion
