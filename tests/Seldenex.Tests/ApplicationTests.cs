/*
 * Exercises the application server through the ApplicationServer proxy that ServerProcess.Start
 * returns. The tests read applications by name, unload and reload them, and deploy and undeploy
 * zip packages built in memory by Zip. Some tests also add application folders before the start.
 * One test instead calls a GreetingService object in-process from many threads to check that its
 * greeting counter never hands out a number twice. Each server test disposes its ServerProcess in
 * a using block, so nothing started by one test outlives it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using RemotingObject;
using Seldenex.AppServer;
using Xunit;

namespace Seldenex.Tests
{
	public class ApplicationTests
	{
		/// <summary>
		/// Type name plus assembly name, the form GetObject takes to pick the remoting type to
		/// activate.
		/// </summary>
		const string Greeting = "RemotingObject.GreetingService, RemotingObject";

		/// <summary>
		/// namesAndTexts alternates entry name and entry text, so its count must be even. For
		/// example, Zip("a.txt", "x", "b/c.txt", "y") makes two entries, the second inside folder
		/// b.
		/// </summary>
		internal static byte[] Zip(params string[] namesAndTexts)
		{
			MemoryStream stream = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
			{
				for (int i = 0; i < namesAndTexts.Length; i += 2)
				{
					using (StreamWriter w = new StreamWriter(zip.CreateEntry(namesAndTexts[i]).Open()))
						w.Write(namesAndTexts[i + 1]);
				}
			}
			// The archive is read only after its using block ends, because disposing a ZipArchive
			// is what writes the central directory. ToArray still works after the archive has
			// closed the MemoryStream.
			return stream.ToArray();
		}

		[Fact]
		public void GreetingServiceKeepsItsCountUntilTheApplicationIsReloaded()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationBase greeting = server.Start().Applications["greeting"];
				Assert.Equal("RemotingApplication", greeting.Type);
				IRemotingApplication remoting = (IRemotingApplication)greeting;
				// Counts 1 then 2 from two separate GetObject calls show that the greeting count
				// is held inside the loaded application rather than in each returned proxy.
				Assert.Equal("Hello World (1)", ((GreetingService)remoting.GetObject(Greeting)).HelloWorld());
				Assert.Equal("Hello World (2)", ((GreetingService)remoting.GetObject(Greeting)).HelloWorld());
				Assert.Contains(greeting.GetLoadedAssemblies(), a => a.FullName.StartsWith("RemotingObject,"));

				greeting.Unload();
				Assert.False(greeting.Loaded);
				// While the application is unloaded, the remoting interface obtained earlier
				// refuses to hand out objects instead of returning stale ones.
				Assert.Throws<InvalidOperationException>(() => remoting.GetObject(Greeting));
				greeting.Reload();
				Assert.True(greeting.Loaded);
				// After the reload the count starts over at 1, which shows the earlier state went
				// away with the unloaded application.
				Assert.Equal("Hello World (1)", ((GreetingService)remoting.GetObject(Greeting)).HelloWorld());
			}
		}

		[Fact]
		public void ConcurrentCallersGetDistinctGreetingNumbers()
		{
			// Runs in the test process, with no server, so only the counter's own locking is
			// tested.
			GreetingService greeting = new GreetingService();
			string[][] answers = new string[64][];
			Thread[] callers = new Thread[answers.Length];
			for (int i = 0; i < callers.Length; i++)
			{
				// The loop variable is copied, so each thread writes its own slot of answers
				// rather than whatever i holds when the thread runs.
				int caller = i;
				callers[i] = new Thread(() => answers[caller] = Enumerable.Range(0, 2000).Select(n => greeting.HelloWorld()).ToArray());
				callers[i].Start();
			}
			foreach (Thread caller in callers)
				caller.Join();
			// 64 threads × 2000 calls = 128000 answers. All of them distinct means no number was
			// given twice.
			Assert.Equal(64 * 2000, answers.SelectMany(a => a).Distinct().Count());
			// The next call returning 128001 shows that numbering starts at 1 and that no
			// increment was lost under contention.
			Assert.Equal("Hello World (128001)", greeting.HelloWorld());
		}

		[Fact]
		public void DeployedPackageIsLoadedListedAndUndeployed()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationServer proxy = server.Start();
				// The package's app.config names the application and its roles. The extra
				// docs/readme.txt entry checks that nested folders are unpacked as well.
				byte[] package = Zip("app.config", "<configuration><application name='shop' type='RemotingApplication'>" +
					"<roles><role name='clerk' /><role name='owner' /></roles></application></configuration>", "docs/readme.txt", "hello");

				ApplicationBase shop = proxy.DeployNewApplication(package, "C:\\packages\\shop.zip");
				Assert.Equal("shop", shop.Name);
				Assert.True(proxy.Applications["shop"].Loaded);
				Assert.Equal(new string[] { "clerk", "owner" }, shop.GetPublishedRoles());
				// An application that declares no roles gives null, not an empty array.
				Assert.Null(proxy.Applications["greeting"].GetPublishedRoles());
				Assert.Contains(shop.GetLoadedAssemblies(), a => a.FullName.StartsWith("mscorlib,"));
				ApplicationDirectory dir = shop.GetApplicationDirectory();
				Assert.Equal("app.config", dir.GetFiles()[0].Name);
				Assert.Equal("docs", dir.GetDirectories()[0].Name);
				// The unpacked readme holds "hello", so its length is 5 bytes.
				Assert.Equal(5, dir.GetDirectories()[0].GetFiles()[0].Length);

				proxy.UndeployApplication("shop");
				Assert.Null(proxy.Applications["shop"]);
				// Undeploying removes both the registration and the application's folder under
				// applications.
				Assert.False(Directory.Exists(Path.Combine(server.Folder, "applications", "shop")));
			}
		}

		[Fact]
		public void BadPackagesAreRefusedAndLeaveNoFolder()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// A second folder of one name is not loaded at the start
				server.AddApplication("twin", "<application name='greeting' type='RemotingApplication' />");
				string applications = Path.Combine(server.Folder, "applications");
				// Folder names are snapshotted before the start so the test can later show that
				// refused packages created no folders.
				string[] shipped = Array.ConvertAll(new DirectoryInfo(applications).GetDirectories(), d => d.Name);
				ApplicationServer proxy = server.Start();
				Assert.True(ServerProcess.Eventually(() => server.ServerLog.Contains("is already loaded")));
				int loaded = proxy.Applications.Count;
				// Every shipped folder loads except the twin, whose application name greeting
				// clashes with an existing one.
				Assert.Equal(shipped.Length - 1, loaded);

				// Each refused package is checked by a fragment of its error text. The cases are:
				// not a zip, no app.config, an unknown type, a name clash by package file name, a
				// name clash by configured name, and an empty package.
				Exception e = Assert.ThrowsAny<Exception>(() => proxy.DeployNewApplication(Encoding.ASCII.GetBytes("just text"), "notes.txt"));
				Assert.Contains("not a zip", e.Message);
				e = Assert.ThrowsAny<Exception>(() => proxy.DeployNewApplication(Zip("readme.txt", "x"), "empty.zip"));
				Assert.Contains("no app.config", e.Message);
				e = Assert.ThrowsAny<Exception>(() => proxy.DeployNewApplication(Zip("app.config", "<configuration><application name='x' type='Nothing' /></configuration>"), "typeless.zip"));
				Assert.Contains("Unknown application type: Nothing", e.Message);
				e = Assert.ThrowsAny<Exception>(() => proxy.DeployNewApplication(Zip("app.config", "<configuration />"), "greeting.zip"));
				Assert.Contains("already exists", e.Message);
				e = Assert.ThrowsAny<Exception>(() => proxy.DeployNewApplication(Zip("app.config", "<configuration><application name='ftp' type='RemotingApplication' /></configuration>"), "files.zip"));
				Assert.Contains("An application named 'ftp' is already loaded", e.Message);
				e = Assert.ThrowsAny<Exception>(() => proxy.DeployNewApplication(new byte[0], ""));
				Assert.Contains("No package was given", e.Message);

				// Neither the folder list nor the loaded count changed, so each refusal left no
				// trace on disk or in the server.
				Assert.Equal(shipped, Array.ConvertAll(new DirectoryInfo(applications).GetDirectories(), d => d.Name));
				Assert.Equal(loaded, proxy.Applications.Count);
			}
		}
	
		[Fact]
		public void WebApplicationServesItsFolderUntilUnloaded()
		{
			using (ServerProcess server = new ServerProcess())
			{
				int port = ServerProcess.FreePort();
				// AddApplication returns the new application's folder, and the page is written
				// into that folder. The site listens on a free port under the virtual path /site.
				string site = server.AddApplication("site", "<application name='site' type='WebApplication' port='" + port + "'><virtualDirectory vpath='/site' /></application>");
				// The page prints two values that the server stores in the application's
				// AppDomain, which shows they reach the hosted web code.
				File.WriteAllText(Path.Combine(site, "default.aspx"), "<%@ Page Language='C#' %>port=<%= AppDomain.CurrentDomain.GetData(\"AppServer.AdminPort\") %> instance=<%= AppDomain.CurrentDomain.GetData(\"AppServer.InstanceName\") %>");
				ApplicationBase web = server.Start().Applications["site"];
				string url = "http://localhost:" + port + "/site/default.aspx";

				Assert.Equal("port=" + server.AdminPort + " instance=MonoAppServer-Unix", new WebClient().DownloadString(url));
				Assert.Equal("/site", ((IWebApplication)web).VirtualDirectories[0].vPath);

				web.Unload();
				// Unloading the web application stops it from listening, so the request fails
				// outright instead of returning an error page.
				Assert.Throws<WebException>(() => new WebClient().DownloadString(url));
				web.Reload();
				Assert.StartsWith("port=", new WebClient().DownloadString(url));
			}
		}
	}
}
