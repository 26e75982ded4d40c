/*
 * Keeps a live table of cluster nodes built from UDP multicast membership messages. The
 * constructor starts two background threads that share the table and lock on it: one receives and
 * parses messages, registering unknown nodes and updating the load of known ones; the other, once
 * a second, drops remote nodes whose last status update is older than the node timeout. Nodes are
 * keyed by the lowercased "machine.instance" pair, and the local instance is never timed out.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Net;
using System.Net.Sockets;

using log4net;

using Seldenex.AppServer.Configuration;

namespace Seldenex.AppServer.Clustering
{
	public class ClusterMembership : IDisposable
	{
		/// <summary>
		/// Maps each lowercased "machine.instance" key to its NodeInfo; every change to it happens
		/// while locked on the table itself.
		/// </summary>
		private Hashtable _tblMachines = new Hashtable();
		private ServerInstanceConfig config;
		private ILog log;
		private Thread _CollectorCheck;
		/// <summary>
		/// Timeout in milliseconds, compared with TotalMilliseconds of the time since a node's last
		/// status update.
		/// </summary>
		private int _NodeTimeout; 
		private Thread	_MonThread;

        public ClusterMembership(ILog log, ServerInstanceConfig InstanceConfig)
		{
			config = InstanceConfig;
			this.log = log;
			_NodeTimeout = config.NodeTimeout;

			// If the expiry thread cannot start, the constructor returns early and the receive
			// thread is never started.
			try
			{
				log.Debug("CollectorCheck Starting...");
				this._CollectorCheck = new Thread(new ThreadStart(StartMachineCheck));
				this._CollectorCheck.IsBackground = true;
				this._CollectorCheck.Start();					
            }
			catch( Exception e )
			{
				log.Error( "CollectorCheck Failed To Start", e );
				return;
			}
			try
			{
				this._MonThread = new Thread(new ThreadStart(this.CollectMembershipMessages));
				this._MonThread.IsBackground = true;
				this._MonThread.Start();					
			}
			catch(Exception e)
			{
				log.Error("Error starting monitor", e);
			}
		}
        
        public Hashtable GetMachines()
		{
			return this._tblMachines;
		}

		/// <summary>
		/// An existing key is overwritten with the new node; a new key is added and logged unless
		/// it is this instance itself. Locking is reentrant, so the receive thread can call this
		/// while already holding the lock.
		/// </summary>
		public void Register(NodeInfo node)
		{
			lock(this._tblMachines)
			{
				if(this._tblMachines.ContainsKey(GetMachineKey(node)))
				{
					this._tblMachines[GetMachineKey(node)] = node;
				}
				else
				{
					this._tblMachines.Add(GetMachineKey(node), node);
					if(node.MachineName != Environment.MachineName || config.InstanceName != node.InstanceName)
						log.Info( string.Format("Instance '{0} ({1}' has been added to the cluster", node.MachineName, node.InstanceName ) );
				}
			}
		}

        /// <summary>
        /// Both overloads must build the same key; lowercasing turns both "Web01","Main" and
        /// "web01","main" into "web01.main".
        /// </summary>
        string GetMachineKey( string MachineName, string InstanceName )
        {
            return (MachineName + "." + InstanceName).ToLower();
        }

		string GetMachineKey( NodeInfo node )
		{
            return (node.MachineName + "." + node.InstanceName).ToLower();
        }


		/// <summary>
		/// Expired keys are collected first and removed after enumeration, since removing from a
		/// Hashtable while enumerating it invalidates the enumerator. Example: with a 5000 ms
		/// timeout, a node last updated 5.2 s ago is removed on this pass; passes run about a
		/// second apart, so removal can trail the timeout by that much.
		/// </summary>
		public void StartMachineCheck()
		{
			while(true)
			{
				StringCollection NodeApoptosis = new StringCollection();

				lock(this._tblMachines)
				{
					foreach(NodeInfo node in this._tblMachines.Values)
					{
						if(node.MachineName != Environment.MachineName || config.InstanceName != node.InstanceName )
						{
							TimeSpan span = System.DateTime.Now.Subtract(node.LastStatusUpdate);
							
							if(span.TotalMilliseconds > _NodeTimeout)
							{
								log.Warn( string.Format("Instance '{0} ({1})' has not published status information in at least {2} milliseconds and has been removed from the cluster.", node.MachineName, node.InstanceName, _NodeTimeout ) );
								NodeApoptosis.Add( GetMachineKey(node) );
							}
						}
					}

					if(NodeApoptosis.Count > 0)
					{
						foreach(string NodeID in NodeApoptosis)
						{
							this._tblMachines.Remove(NodeID);
						}
					}	
				}

				Thread.Sleep(1000); 
			}
		}

		private Socket CreateMulticastSocket()
		{
			// Create a socket
			Socket s = new Socket(AddressFamily.InterNetwork,SocketType.Dgram,ProtocolType.Udp);
			// Set before Bind so other sockets on this host can bind the same port.
			s.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress,1);

			// Create an IPEndPoint object
			IPEndPoint iep1 = new IPEndPoint(config.LocalAddr, config.mcastPort);

			// Bind this endpoint to the multicast socket
			s.Bind(iep1);

			// Define a MulticastOption object specifying the multicast group address and the local IPAddress.
			// The multicast group address is the same as the address used by the server.
			IPAddress ip = config.mcastGroup;
			s.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(ip, config.LocalAddr));

			return s;
		}

		/// <summary>
		/// Runs until an exception ends it, such as the abort from Dispose, and the finally block
		/// closes the socket either way. Messages that fail to parse are skipped.
		/// </summary>
		protected void CollectMembershipMessages()
		{
			Socket MulticastSocket = null;
			try
			{
				MulticastSocket = CreateMulticastSocket();

				// Buffer for incoming data.
				byte[] b = new byte[MembershipMessage.MaxMessageSize];

				while(true)
				{
					// Receive broadcast messages.
					int length = MulticastSocket.Receive(b);

                    // Parse membership data
					if(length>0)
					{
						MembershipMessage msg;
						try
						{
							msg = new MembershipMessage(b,length);
						}
						catch( FormatException e )
						{
							log.Debug( "Discarding malformed membership message", e );
							continue;
						}
						catch( OverflowException e )
						{
							log.Debug( "Discarding malformed membership message", e );
							continue;
						}

						// Get the lpm instance
						lock(this._tblMachines)
						{
							NodeInfo node = this._tblMachines[ GetMachineKey( msg.MachineName, msg.InstanceName ) ] as NodeInfo;
							if(node == null )
							{
								// A host that can't be resolved here can't be reached either
								try
								{
									// A SocketException from building the NodeInfo drops the
									// message without adding a node.
									this.Register( new NodeInfo( msg.MachineName, msg.InstanceName, msg.MachineLoad, msg.AdminPort ) );
								}
								catch( SocketException e )
								{
									log.Debug( "Discarding membership message of an unknown host: " + msg.MachineName, e );
								}
							}
							else
							{
								log.Debug(string.Format("Updating machineInfo for {0}", msg.MachineName));
								node.UpdatePerfRating( msg.MachineLoad );
							}
						}
					}
				}
			}
			finally
			{
				if(MulticastSocket!=null)
					MulticastSocket.Close();
			}
		}

		/// <summary>
		/// The receive thread is aborted and joined, so its socket is closed before this returns;
		/// the expiry thread is aborted without waiting.
		/// </summary>
		public void Dispose()
		{
			if(this._MonThread != null)
			{
				this._MonThread.Abort();
				this._MonThread.Join();
			}
			if(this._CollectorCheck != null)
				this._CollectorCheck.Abort();
		}
    }
}
