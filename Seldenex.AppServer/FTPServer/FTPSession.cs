/*
 * Runs one FTP control connection on its own background thread. It reads command lines and
 * dispatches them through Execute, which accepts only USER, PASS and QUIT until a password passes
 * the server's SecurityManager. Client paths are resolved as virtual paths under the application
 * folder. Data is moved over a single-use passive listener: PASV opens the listener, and
 * AcceptData takes exactly one connection from it and closes it. LIST, NLST, RETR and STOR each
 * therefore need a fresh PASV first.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Seldenex.AppServer.FTPServer
{
	/// <summary>
	/// One control connection: the commands a client needs to log in, move around, list,
	/// download and upload in passive mode. Paths never leave the application's folder.
	/// </summary>
	class FTPSession
	{
		private FTPApplication _Application;
		private TcpClient _Control;
		private StreamReader _Reader;
		private StreamWriter _Writer;
		private TcpListener _Passive;
		private FTPClient _Client = new FTPClient();
		private string _PendingUser;
		private bool _LoggedIn;

		public FTPSession(FTPApplication Application, TcpClient Control)
		{
			_Application = Application;
			_Control = Control;
			// The client's address is captured here so that it is shown even before login.
			_Client.Address = Control.Client.RemoteEndPoint.ToString();
		}

		public FTPClient Client
		{
			get { return _Client; }
		}

		public void Start()
		{
			Thread thread = new Thread(new ThreadStart(Run));
			thread.IsBackground = true;
			thread.Start();
		}

		public void Close()
		{
			// Closing the control socket makes the blocked ReadLine in Run fail, which ends the
			// session thread.
			_Control.Close();
			if (_Passive != null)
				_Passive.Stop();
		}

		void Reply(string line)
		{
			// Each reply is CRLF-terminated and flushed at once, so the client gets it before the
			// next command is read.
			_Writer.Write(line + "\r\n");
			_Writer.Flush();
		}

		void Run()
		{
			try
			{
				NetworkStream stream = _Control.GetStream();
				_Reader = new StreamReader(stream, Encoding.UTF8);
				// The UTF8Encoding(false) writer sends no byte order mark ahead of the 220
				// greeting.
				_Writer = new StreamWriter(stream, new UTF8Encoding(false));
				Reply("220 " + _Application.Name + " FTP server ready");
				string line;
				while ((line = _Reader.ReadLine()) != null)
				{
					int space = line.IndexOf(' ');
					// Only the verb is upper-cased. Everything after the first space is kept as
					// typed, so "retr My File.txt" gives RETR with the argument "My File.txt".
					string command = (space < 0 ? line : line.Substring(0, space)).ToUpper();
					string argument = space < 0 ? "" : line.Substring(space + 1);
					if (!Execute(command, argument))
						break;
				}
			}
			catch (Exception)
			{
				// The connection is gone
			}
			finally
			{
				// This runs on every exit path, so a session always leaves the application's list.
				Close();
				_Application.EndSession(this);
			}
		}

		/// <summary>
		/// False ends the session.
		/// </summary>
		bool Execute(string command, string argument)
		{
			switch (command)
			{
				case "USER":
					_PendingUser = argument;
					// A new USER drops an earlier login, so a fresh PASS is needed.
					_LoggedIn = false;
					Reply("331 Password required for " + argument);
					return true;
				case "PASS":
					// A non-null result from Authenticate counts as success; PASS with no USER
					// before it is refused.
					if (_PendingUser != null && _Application.AppServer.SecurityManager.Authenticate(_PendingUser, argument) != null)
					{
						_LoggedIn = true;
						_Client.User = _PendingUser;
						_Application.Log.Info(string.Format("FTP user {0} logged in from {1}", _PendingUser, _Client.Address));
						Reply("230 User logged in");
					}
					else
						Reply("530 Login incorrect");
					return true;
				case "QUIT":
					Reply("221 Goodbye");
					return false;
			}

			if (!_LoggedIn)
			{
				Reply("530 Please login with USER and PASS");
				return true;
			}

			switch (command)
			{
				case "SYST":
					Reply("215 UNIX Type: L8");
					break;
				case "TYPE":
					// The reply does not change how data is sent, because transfers copy the file
					// bytes unchanged.
					Reply("200 Type set to " + argument);
					break;
				case "PWD":
					Reply("257 \"" + _Client.Directory + "\" is the current directory");
					break;
				case "CDUP":
					ChangeDirectory("..");
					break;
				case "CWD":
					ChangeDirectory(argument);
					break;
				case "PASV":
					if (_Passive != null)
						_Passive.Stop();
					// The passive listener binds to the address the client used for the control
					// connection; port 0 lets the system pick a free port.
					IPAddress local = ((IPEndPoint)_Control.Client.LocalEndPoint).Address;
					_Passive = new TcpListener(local, 0);
					_Passive.Start();
					int port = ((IPEndPoint)_Passive.LocalEndpoint).Port;
					// The port is sent as two bytes. For example, port 50000 gives 195 (50000 >>
					// 8) and 80 (50000 & 255), and the client computes 195 * 256 + 80.
					Reply(string.Format("227 Entering Passive Mode ({0},{1},{2})", local.ToString().Replace('.', ','), port >> 8, port & 255));
					break;
				case "LIST":
				case "NLST":
					// An argument starting with "-", such as "-la", is treated as an option and
					// lists the current directory.
					List(command == "LIST", argument.StartsWith("-") ? "" : argument);
					break;
				case "RETR":
					Transfer(argument, false);
					break;
				case "STOR":
					Transfer(argument, true);
					break;
				default:
					Reply("502 Command not implemented");
					break;
			}
			return true;
		}

		/// <summary>
		/// The virtual path that path names from the current directory, with . and .. resolved and
		/// never above the root.
		/// </summary>
		string VirtualPath(string path)
		{
			// The current directory is trimmed of its trailing slash so that the root "/" does not
			// give "//". For example, "/a/b" with "../c" yields "/a/c", and any ".." at the root
			// is dropped, so "/../x" yields "/x".
			string combined = path.StartsWith("/") ? path : _Client.Directory.TrimEnd('/') + "/" + path;
			System.Collections.ArrayList parts = new System.Collections.ArrayList();
			foreach (string part in combined.Split('/'))
			{
				if (part == "..")
				{
					if (parts.Count > 0)
						parts.RemoveAt(parts.Count - 1);
				}
				else if (part.Length > 0 && part != ".")
					parts.Add(part);
			}
			return "/" + string.Join("/", (string[])parts.ToArray(typeof(string)));
		}

		string PhysicalPath(string virtualPath)
		{
			// The leading slash is removed because Path.Combine returns a rooted second argument
			// alone, without the base directory.
			return Path.Combine(_Application.BaseDirectory, virtualPath.TrimStart('/'));
		}

		void ChangeDirectory(string path)
		{
			string target = VirtualPath(path);
			if (Directory.Exists(PhysicalPath(target)))
			{
				_Client.Directory = target;
				Reply("250 Directory changed to " + target);
			}
			else
				Reply("550 No such directory");
		}

		/// <summary>
		/// The connection that the client opens to the passive port.
		/// </summary>
		Socket AcceptData()
		{
			if (_Passive == null)
			{
				Reply("425 Use PASV first");
				return null;
			}
			Reply("150 Opening data connection");
			// This blocks until the client connects. The listener is then stopped and cleared, so
			// the next transfer needs another PASV.
			Socket data = _Passive.AcceptSocket();
			_Passive.Stop();
			_Passive = null;
			return data;
		}

		void List(bool details, string path)
		{
			DirectoryInfo dir = new DirectoryInfo(PhysicalPath(VirtualPath(path)));
			if (!dir.Exists)
			{
				Reply("550 No such directory");
				return;
			}
			// The listing is fully built before the data connection is accepted, so a missing
			// directory is answered with 550 while the passive listener stays open.
			StringBuilder listing = new StringBuilder();
			foreach (FileSystemInfo entry in dir.GetFileSystemInfos())
			{
				if (!details)
					listing.Append(entry.Name + "\r\n");
				else if (entry is DirectoryInfo)
					listing.AppendFormat("drwxr-xr-x 1 owner group {0,12} {1} {2}\r\n", 0, entry.LastWriteTime.ToString("MMM dd HH:mm", System.Globalization.CultureInfo.InvariantCulture), entry.Name);
				else
					listing.AppendFormat("-rw-r--r-- 1 owner group {0,12} {1} {2}\r\n", ((FileInfo)entry).Length, entry.LastWriteTime.ToString("MMM dd HH:mm", System.Globalization.CultureInfo.InvariantCulture), entry.Name);
			}
			Socket data = AcceptData();
			if (data == null)
				return;
			data.Send(Encoding.UTF8.GetBytes(listing.ToString()));
			data.Close();
			Reply("226 Transfer complete");
		}

		void Transfer(string path, bool upload)
		{
			string file = PhysicalPath(VirtualPath(path));
			// Downloads check that the file exists before using the data connection. Uploads go
			// through File.Create, which creates the file or overwrites it.
			if (!upload && !File.Exists(file))
			{
				Reply("550 No such file");
				return;
			}
			Socket data = AcceptData();
			if (data == null)
				return;
			// The NetworkStream owns the socket, so disposing it closes the data connection; that
			// close is how the client learns the file has ended.
			using (NetworkStream stream = new NetworkStream(data, true))
			using (FileStream f = upload ? File.Create(file) : File.OpenRead(file))
			{
				if (upload)
					stream.CopyTo(f);
				else
					f.CopyTo(stream);
			}
			Reply("226 Transfer complete");
		}
	}
}
