// Stand-in for Org.Mentalis.Proxy, which no registry serves: a listener that accepts connections
// and a port map client that relays a connection both ways to a destination endpoint; only the
// members that the balancer calls.
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;

namespace Org.Mentalis.Proxy
{
	public delegate void DestroyDelegate(Client client);

	/// <summary>
	/// Listens on a port; a subclass handles each accepted connection in OnAccept.
	/// </summary>
	public abstract class Listener : IDisposable
	{
		private int _Port;
		private IPAddress _Address;
		private Socket _ListenSocket;
		private ArrayList _Clients = new ArrayList();

		public Listener(int Port, IPAddress Address)
		{
			_Port = Port;
			_Address = Address;
		}

		public int Port
		{
			get { return _Port; }
		}

		public IPAddress Address
		{
			get { return _Address; }
		}

		protected Socket ListenSocket
		{
			get { return _ListenSocket; }
		}

		public abstract string ConstructString { get; }

		public void Start()
		{
			_ListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			_ListenSocket.Bind(new IPEndPoint(_Address, _Port));
			_ListenSocket.Listen(50);
			_ListenSocket.BeginAccept(new AsyncCallback(OnAccept), _ListenSocket);
		}

		public abstract void OnAccept(IAsyncResult ar);

		protected void AddClient(Client client)
		{
			lock (_Clients)
				_Clients.Add(client);
		}

		protected void RemoveClient(Client client)
		{
			lock (_Clients)
				_Clients.Remove(client);
		}

		/// <summary>
		/// Stops listening and closes every open connection.
		/// </summary>
		public void Dispose()
		{
			if (_ListenSocket != null)
				_ListenSocket.Close();
			_ListenSocket = null;
			foreach (Client client in (ArrayList)_Clients.Clone())
				client.Dispose();
		}
	}

	/// <summary>
	/// A connection relayed both ways between the client and a destination socket.
	/// </summary>
	public abstract class Client : IDisposable
	{
		private Socket _ClientSocket;
		private Socket _DestinationSocket;
		private DestroyDelegate _Destroyer;
		private bool _Disposed;

		protected Client(Socket ClientSocket, DestroyDelegate Destroyer)
		{
			_ClientSocket = ClientSocket;
			_Destroyer = Destroyer;
		}

		protected Socket ClientSocket
		{
			get { return _ClientSocket; }
		}

		protected Socket DestinationSocket
		{
			get { return _DestinationSocket; }
			set { _DestinationSocket = value; }
		}

		public abstract void StartHandshake();

		/// <summary>
		/// Relays whatever either side sends to the other until one closes.
		/// </summary>
		protected void StartRelay()
		{
			Relay(_ClientSocket, _DestinationSocket);
			Relay(_DestinationSocket, _ClientSocket);
		}

		void Relay(Socket from, Socket to)
		{
			byte[] buffer = new byte[4096];
			try
			{
				from.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, delegate (IAsyncResult ar)
				{
					try
					{
						int read = from.EndReceive(ar);
						if (read <= 0)
						{
							Dispose();
							return;
						}
						to.Send(buffer, 0, read, SocketFlags.None);
						Relay(from, to);
					}
					catch (Exception)
					{
						Dispose();
					}
				}, null);
			}
			catch (Exception)
			{
				Dispose();
			}
		}

		public void Dispose()
		{
			lock (this)
			{
				if (_Disposed)
					return;
				_Disposed = true;
			}
			if (_ClientSocket != null)
				_ClientSocket.Close();
			if (_DestinationSocket != null)
				_DestinationSocket.Close();
			if (_Destroyer != null)
				_Destroyer(this);
		}
	}
}

namespace Org.Mentalis.Proxy.PortMap
{
	/// <summary>
	/// Connects to a fixed endpoint and relays the client's connection to it.
	/// </summary>
	public sealed class PortMapClient : Client
	{
		private IPEndPoint _MapTo;

		public PortMapClient(Socket ClientSocket, DestroyDelegate Destroyer, IPEndPoint MapTo) : base(ClientSocket, Destroyer)
		{
			_MapTo = MapTo;
		}

		public override void StartHandshake()
		{
			try
			{
				DestinationSocket = new Socket(_MapTo.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				DestinationSocket.BeginConnect(_MapTo, delegate (IAsyncResult ar)
				{
					try
					{
						DestinationSocket.EndConnect(ar);
						StartRelay();
					}
					catch (Exception)
					{
						Dispose();
					}
				}, null);
			}
			catch (Exception)
			{
				Dispose();
			}
		}
	}
}
