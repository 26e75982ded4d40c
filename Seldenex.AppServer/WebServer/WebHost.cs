/*
 * Serves HTTP for one ASP.NET application domain without a separate web server. WebHost listens
 * with an HttpListener on one port and virtual path, and for each accepted context builds a
 * ListenerWorkerRequest and passes it to HttpRuntime.ProcessRequest. That worker request answers
 * the runtime's questions about path, query, headers and client from the listener request. It maps
 * virtual paths into the application's folder, and writes status, headers and body to the listener
 * response, which it closes at the end. WebApplication.StartHosts creates each WebHost inside its
 * domain and calls Start across the domain boundary, so Start must run before any request arrives.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Hosting;

namespace Seldenex.AppServer.WebServer
{
	/// <summary>
	/// Lives in a web application's ASP.NET domain: listens on its port and virtual path and hands
	/// each request to the ASP.NET runtime of that domain.
	/// </summary>
	public class WebHost : MarshalByRefObject
	{
		/// <summary>
		/// Set once by Start; OnContext hands the directory pair to every worker request it builds.
		/// </summary>
		private HttpListener _Listener;
		private string _VirtualDir;
		private string _PhysicalDir;

		/// <summary>
		/// A null lease never expires, so the remote reference that WebApplication keeps in
		/// _Domains works for GetLoadedAssemblies until the domain is unloaded.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void Start(int Port, string VirtualDir, string PhysicalDir)
		{
			_VirtualDir = VirtualDir;
			_PhysicalDir = PhysicalDir;
			_Listener = new HttpListener();
			_Listener.Prefixes.Add(string.Format("http://*:{0}{1}/", Port, VirtualDir.TrimEnd('/')));
			_Listener.Start();
			// Only one accept is pending at a time; OnContext re-arms it.
			_Listener.BeginGetContext(new AsyncCallback(OnContext), null);
			// The listener lives as long as its domain
			AppDomain.CurrentDomain.DomainUnload += delegate { _Listener.Close(); };
		}

		public IApplicationAssembly[] GetLoadedAssemblies()
		{
			return ApplicationAssembly.FromCurrentDomain();
		}

		void OnContext(IAsyncResult ar)
		{
			HttpListenerContext context;
			try
			{
				context = _Listener.EndGetContext(ar);
				// Re-arming before processing lets the next request be accepted while this one
				// runs; once the listener is closed, EndGetContext throws and the loop ends
				// without re-arming.
				_Listener.BeginGetContext(new AsyncCallback(OnContext), null);
			}
			catch (Exception)
			{
				// Stopped
				return;
			}
			HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context, _VirtualDir, _PhysicalDir));
		}
	}

	/// <summary>
	/// One HttpListener request as the ASP.NET runtime sees it.
	/// </summary>
	class ListenerWorkerRequest : SimpleWorkerRequest
	{
		private HttpListenerContext _Context;
		private string _VirtualDir;
		private string _PhysicalDir;
		private string _Path;

		/// <summary>
		/// Empty page and query and a null writer go to the base; the overrides below supply all of
		/// them from the listener request.
		/// </summary>
		public ListenerWorkerRequest(HttpListenerContext context, string VirtualDir, string PhysicalDir)
			: base(VirtualDir, PhysicalDir, "", "", null)
		{
			_Context = context;
			_VirtualDir = VirtualDir;
			_PhysicalDir = PhysicalDir;
			// A folder is served by its default page
			_Path = HttpUtility.UrlDecode(context.Request.Url.AbsolutePath);
			// MapPath already works here because _VirtualDir and _PhysicalDir are assigned above;
			// "/shop/" becomes "/shop/default.aspx" only when that file exists, else the folder
			// path is kept.
			if (_Path.EndsWith("/") && File.Exists(MapPath(_Path + "default.aspx")))
				_Path += "default.aspx";
		}

		HttpListenerRequest Request { get { return _Context.Request; } }
		HttpListenerResponse Response { get { return _Context.Response; } }

		public override string GetUriPath() { return _Path; }
		public override string GetFilePath() { return GetUriPath(); }
		public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }
		/// <summary>
		/// With no path info, the whole URL path counts as the file path.
		/// </summary>
		public override string GetPathInfo() { return ""; }
		/// <summary>
		/// Url.Query keeps its leading "?", which the runtime does not expect.
		/// </summary>
		public override string GetQueryString() { return Request.Url.Query.TrimStart('?'); }
		public override string GetRawUrl() { return Request.RawUrl; }
		public override string GetHttpVerbName() { return Request.HttpMethod; }
		/// <summary>
		/// ProtocolVersion 1.1 gives "HTTP/1.1".
		/// </summary>
		public override string GetHttpVersion() { return "HTTP/" + Request.ProtocolVersion; }
		public override string GetAppPath() { return _VirtualDir; }
		public override string GetAppPathTranslated() { return _PhysicalDir; }
		public override string GetServerName() { return Request.Url.Host; }
		public override string GetRemoteAddress() { return Request.RemoteEndPoint.Address.ToString(); }
		public override int GetRemotePort() { return Request.RemoteEndPoint.Port; }
		public override string GetLocalAddress() { return Request.LocalEndPoint.Address.ToString(); }
		public override int GetLocalPort() { return Request.LocalEndPoint.Port; }

		public override string MapPath(string virtualPath)
		{
			// The virtual directory is cut off by length, so virtualPath must start with it. For
			// "/shop" and "/shop/img/a.png" this gives "img/a.png"; for "/" the trimmed prefix is
			// empty, and "/a.aspx" gives "a.aspx"; a path no longer than the directory maps to the
			// folder itself.
			string relative = virtualPath.Length > _VirtualDir.Length ? virtualPath.Substring(_VirtualDir.TrimEnd('/').Length).TrimStart('/') : "";
			return Path.Combine(_PhysicalDir, relative.Replace('/', Path.DirectorySeparatorChar));
		}

		public override string GetKnownRequestHeader(int index)
		{
			// The runtime's index is turned back into a header name; an absent header gives null.
			return Request.Headers[GetKnownRequestHeaderName(index)];
		}

		public override string GetUnknownRequestHeader(string name)
		{
			return Request.Headers[name];
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			System.Collections.ArrayList headers = new System.Collections.ArrayList();
			foreach (string name in Request.Headers.AllKeys)
			{
				// Only headers outside the runtime's known table are returned, as name and value
				// pairs.
				if (GetKnownRequestHeaderIndex(name) < 0)
					headers.Add(new string[] { name, Request.Headers[name] });
			}
			return (string[][])headers.ToArray(typeof(string[]));
		}

		/// <summary>
		/// With nothing preloaded, the runtime reads the whole body through ReadEntityBody.
		/// </summary>
		public override byte[] GetPreloadedEntityBody() { return null; }
		public override bool IsEntireEntityBodyIsPreloaded() { return false; }

		public override int ReadEntityBody(byte[] buffer, int size)
		{
			return ReadEntityBody(buffer, 0, size);
		}

		public override int ReadEntityBody(byte[] buffer, int offset, int size)
		{
			// Returns 0 once the body is used up.
			return Request.InputStream.Read(buffer, offset, size);
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			Response.StatusCode = statusCode;
			Response.StatusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			// Known headers go by name through the same switch, so both routes filter alike.
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}

		/// <summary>
		/// The listener writes the framing headers itself.
		/// </summary>
		public override void SendUnknownResponseHeader(string name, string value)
		{
			// Names are matched case-insensitively. Length and type go through the response
			// properties, from which the listener writes those headers, and the dropped names are
			// ones it writes itself.
			switch (name.ToLower())
			{
				case "content-length":
					Response.ContentLength64 = long.Parse(value);
					break;
				case "content-type":
					Response.ContentType = value;
					break;
				case "transfer-encoding":
				case "connection":
				case "keep-alive":
				case "server":
				case "date":
					break;
				default:
					Response.AppendHeader(name, value);
					break;
			}
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			Response.OutputStream.Write(data, 0, length);
		}

		public override void SendResponseFromMemory(IntPtr data, int length)
		{
			// The unmanaged bytes are copied into a managed buffer because the output stream takes
			// only arrays.
			byte[] buffer = new byte[length];
			Marshal.Copy(data, buffer, 0, length);
			SendResponseFromMemory(buffer, length);
		}

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			// ReadWrite sharing lets a file be served while another process still has it open for
			// writing.
			using (FileStream f = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				SendFrom(f, offset, length);
		}

		public override void SendResponseFromFile(IntPtr handle, long offset, long length)
		{
			// The handle is not owned, so disposing this stream leaves the caller's handle open.
			using (FileStream f = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
				SendFrom(f, offset, length);
		}

		void SendFrom(Stream f, long offset, long length)
		{
			f.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[8192];
			int read;
			// Offset 100 and length 20000 read 8192, 8192 and then 3616 bytes; the int cast holds
			// because Min never exceeds 8192, and a file that ends early stops the loop when Read
			// returns 0.
			while (length > 0 && (read = f.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
			{
				Response.OutputStream.Write(buffer, 0, read);
				length -= read;
			}
		}

		public override void FlushResponse(bool finalFlush)
		{
			// Final and partial flushes are treated alike.
			Response.OutputStream.Flush();
		}

		public override void EndOfRequest()
		{
			// Closing sends what remains and ends the response, so nothing may be written after
			// it.
			Response.Close();
		}
	}
}
