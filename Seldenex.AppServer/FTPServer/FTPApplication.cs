/*
 * Hosts an FTP service for one application folder. Load opens a TCP listener and keeps one
 * asynchronous accept pending. Each accepted connection becomes an FTPSession that is tracked in a
 * shared list. A session removes itself from that list when it ends. Unload stops the listener and
 * closes every tracked session. Clients exposes a serializable FTPClient snapshot of each session.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;

using Seldenex.Configuration;

namespace Seldenex.AppServer.FTPServer
{
	/// <summary>
	/// An FTP server on the port that its app.config gives (&lt;application port="2121"/&gt;),
	/// rooted at its folder; users log in against the application server's user store.
	/// </summary>
	public class FTPApplication : ApplicationBase
	{
		private int _Port;
		private TcpListener _Listener;
		/// <summary>
		/// Live sessions. It is locked whenever it is changed, because sessions are added from
		/// accept callbacks and removed from their own threads.
		/// </summary>
		private ArrayList _Sessions = new ArrayList();

		public FTPApplication()
		{
		}

		public override void Configure(ApplicationServer server, DirectoryInfo BaseDir, ConfigEntry Config)
		{
			base.Configure(server, BaseDir, Config);
			// A port value that is not an integer makes int.Parse throw, and Configure fails.
			_Port = int.Parse(Config.ReadSetting("/configuration/application/@port"));
		}

		public override void Load()
		{
			// Listening starts before base.Load, so a port already in use throws before the
			// application is marked as loaded.
			_Listener = new TcpListener(IPAddress.Any, _Port);
			_Listener.Start();
			_Listener.BeginAcceptTcpClient(new AsyncCallback(OnAccept), _Listener);
			Log.Info(string.Format("FTP server for {0} listening on port {1}", BaseDirectory, _Port));
			base.Load();
		}

		public override void Unload()
		{
			base.Unload();
			if (_Listener != null)
				_Listener.Stop();
			_Listener = null;
			// Closing a session makes its thread call EndSession, which removes it from _Sessions,
			// so a copy of the list is walked instead.
			foreach (FTPSession session in (ArrayList)_Sessions.Clone())
				session.Close();
		}

		void OnAccept(IAsyncResult ar)
		{
			TcpListener listener = (TcpListener)ar.AsyncState;
			TcpClient client;
			try
			{
				client = listener.EndAcceptTcpClient(ar);
				// The next accept is started right away, so other clients can connect while this
				// one's session is set up.
				listener.BeginAcceptTcpClient(new AsyncCallback(OnAccept), listener);
			}
			catch (Exception)
			{
				// Stopped
				return;
			}
			// Stopping the listener also completes the pending accept; EndAcceptTcpClient then
			// throws and the callback ends without creating a session.
			FTPSession session = new FTPSession(this, client);
			lock (_Sessions)
				_Sessions.Add(session);
			session.Start();
		}

		internal void EndSession(FTPSession session)
		{
			lock (_Sessions)
				_Sessions.Remove(session);
		}

		public int Port
		{
			get { return _Port; }
		}

		/// <summary>
		/// The connected sessions.
		/// </summary>
		public FTPClient[] Clients
		{
			get
			{
				ArrayList clients = new ArrayList();
				lock (_Sessions)
				{
					foreach (FTPSession session in _Sessions)
						clients.Add(session.Client);
				}
				// The FTPClient objects are Serializable, so a remote caller receives copies of
				// them.
				return (FTPClient[])clients.ToArray(typeof(FTPClient));
			}
		}
	}

	/// <summary>
	/// One FTP session as the admin site lists it.
	/// </summary>
	[Serializable]
	public class FTPClient
	{
		private string _User = "";
		private string _Address;
		private DateTime _Connected = DateTime.Now;
		private string _Directory = "/";

		public string User { get { return _User; } set { _User = value; } }
		public string Address { get { return _Address; } set { _Address = value; } }
		/// <summary>
		/// Set once, when the session creates its FTPClient on connection; it has no setter.
		/// </summary>
		public DateTime Connected { get { return _Connected; } }
		public string Directory { get { return _Directory; } set { _Directory = value; } }
	}
}
