/*
 * Runs the FTP application inside a started server and checks it end to end. The first test goes
 * through FtpWebRequest for listing, download, upload and a refused login. The second test speaks
 * the protocol by hand on one control connection. While that connection is open, it compares the
 * replies with the session the server keeps in FTPApplication.Clients.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Seldenex.AppServer;
using Seldenex.AppServer.FTPServer;
using Xunit;

namespace Seldenex.Tests
{
	public class FTPTests
	{
		/// <summary>
		/// Builds a request against the port written in the ftp application's app.config, always as
		/// user admin, so only the password varies between calls.
		/// </summary>
		static FtpWebRequest Request(ServerProcess server, string path, string method, string password)
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://localhost:" + server.ApplicationPort("ftp") + path);
			request.Method = method;
			request.Credentials = new NetworkCredential("admin", password);
			return request;
		}

		/// <summary>
		/// Reads the whole response body as text and closes the stream with the reader.
		/// </summary>
		static string Text(WebResponse response)
		{
			using (StreamReader r = new StreamReader(response.GetResponseStream()))
				return r.ReadToEnd();
		}

		[Fact]
		public void AdministratorListsDownloadsAndUploads()
		{
			using (ServerProcess server = new ServerProcess())
			{
				server.Start();
				Assert.Contains("welcome.txt", Text(Request(server, "/", WebRequestMethods.Ftp.ListDirectoryDetails, "admin").GetResponse()));
				Assert.StartsWith("Welcome", Text(Request(server, "/welcome.txt", WebRequestMethods.Ftp.DownloadFile, "admin").GetResponse()));

				// The upload path steps into sub and back out, so the three bytes are expected
				// directly in the ftp application folder as "ABC".
				FtpWebRequest upload = Request(server, "/sub/../uploaded.txt", WebRequestMethods.Ftp.UploadFile, "admin");
				using (Stream s = upload.GetRequestStream())
					s.Write(new byte[] { 65, 66, 67 }, 0, 3);
				upload.GetResponse().Close();
				Assert.Equal("ABC", File.ReadAllText(Path.Combine(server.Folder, "applications", "ftp", "uploaded.txt")));

				// A wrong password makes GetResponse throw, and the attached response carries the
				// 530 NotLoggedIn status.
				WebException e = Assert.Throws<WebException>(() => Request(server, "/", WebRequestMethods.Ftp.ListDirectory, "wrong").GetResponse());
				Assert.Equal(FtpStatusCode.NotLoggedIn, ((FtpWebResponse)e.Response).StatusCode);
			}
		}

		[Fact]
		public void SessionsAreListedWhileOpenAndKeptInTheirFolder()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// Start returns the server proxy, and the cast exposes the live FTP application so
				// its client sessions can be inspected.
				FTPApplication ftp = (FTPApplication)server.Start().Applications["ftp"];
				using (TcpClient control = new TcpClient("localhost", server.ApplicationPort("ftp")))
				{
					StreamReader reader = new StreamReader(control.GetStream());
					StreamWriter writer = new StreamWriter(control.GetStream());
					// Sends one CRLF-terminated command, flushes it, and reads exactly one reply
					// line, so only single-line replies can be checked this way.
					Func<string, string> send = line => { writer.Write(line + "\r\n"); writer.Flush(); return reader.ReadLine(); };
					Assert.StartsWith("220", reader.ReadLine());
					Assert.StartsWith("530", send("LIST"));
					send("USER admin");
					Assert.StartsWith("230", send("PASS admin"));
					// Climbing above the root is accepted, but the directory stays at "/", as PWD
					// shows next.
					Assert.StartsWith("250", send("CWD ../../.."));
					Assert.StartsWith("257 \"/\"", send("PWD"));
					Assert.StartsWith("550", send("CWD nowhere"));
					// In FTP, reply 502 means the command is not implemented.
					Assert.StartsWith("502", send("DELE welcome.txt"));

					// Exactly one session exists while this control connection is open, and it
					// records the logged-in user and the current directory.
					FTPClient client = Assert.Single(ftp.Clients);
					Assert.Equal("admin", client.User);
					Assert.Equal("/", client.Directory);

					Assert.StartsWith("221", send("QUIT"));
				}
				// After QUIT and the socket close, the session list must empty within the polling
				// limit of Eventually.
				Assert.True(ServerProcess.Eventually(() => ftp.Clients.Length == 0));
			}
		}
	}
}
