using System;
using System.Net;
using System.Net.Sockets;
using Org.Mentalis.Proxy;
using Org.Mentalis.Proxy.PortMap;
using Seldenex.AppServer;

namespace Seldenex.AppServer.Clustering {

	public class PortMapListener : Listener  {
		
		private ApplicationServer _AppServer;
		private int _DestinationPort;
		private ApplicationLog log;

		public PortMapListener(int ListenPort, int DestinationPort, ApplicationServer appServer, ApplicationLog log) : base(ListenPort, IPAddress.Any) {
      this.log = log;
			_DestinationPort = DestinationPort;
			_AppServer = appServer;
		}

		/*
		 * Should determine what machine should be used to balance this request
		 */
		protected IPEndPoint GetBestMachine(int portno) {
			NodeInfo node = null;
      NodeInfo[] nodes = _AppServer.GetNodes();
			foreach(NodeInfo n in nodes )  {
				// Keeps the first node with the lowest PerfRating, so ties go to the earlier node
				// in the GetNodes order; an empty array leaves node null.
				node = ( node != null && !(n.PerfRating < node.PerfRating) ) ? node : n;
			}
			// Null here means no nodes were returned; callers get null rather than an endpoint.
			if(node != null) {
				return new IPEndPoint(node.Addr, portno);
			}
			return null;
		}

		#region Overriden Methods
		/// <summary>
		/// Each accept hands the socket to a PortMapClient, then re-arms BeginAccept so the
		/// listener keeps taking connections.
		/// </summary>
		public override void OnAccept(IAsyncResult ar) {
			Socket connectingSocket = null;
			try {
				// Get the connecting socket and pass it to our portmap delegate
				connectingSocket = this.ListenSocket.EndAccept(ar);
				if(connectingSocket != null) {
					IPEndPoint bestEp = GetBestMachine(this._DestinationPort);
					// With no nodes bestEp is null, so this throws and the catch below closes the
					// connection.
					log.Debug("Load balancing connection " + System.Environment.MachineName + ":" + Port + " -> " + bestEp.Address.ToString() + ":" + bestEp.Port);
					PortMapClient client = new PortMapClient( connectingSocket,
						new Org.Mentalis.Proxy.DestroyDelegate(RemoveClient),
						bestEp);
					AddClient(client);
					client.StartHandshake();	
				}
				
			}	catch(Exception e) {
				// A stopped listener accepts nothing; a connection that can't be relayed is closed
				if(connectingSocket != null) {
					log.Error("Unable to balance the connection", e);
					connectingSocket.Close();
				}
			}
      // Runs even when handling the connection failed; if re-arming throws, the listener disposes
      // itself and stops accepting.
      try {
        this.ListenSocket.BeginAccept(new AsyncCallback(OnAccept), this.ListenSocket);
      } catch {
        this.Dispose();
      }
		}

		public override string ToString() {
			return "PORTMAP service on " + this.Address.ToString() + ":" + this.Port.ToString(); 
		}

		public override string ConstructString {
			get {
				return "host:" + this.Address.ToString() + ";int:" + this.Port.ToString();
			}
		}
		#endregion
	}
}
