/*
 * Starts AppServer.exe under mono from a temporary copy made by ServerProcess. The tests then
 * check its command line, console and service modes, a configuration error, user management over
 * the remoting proxy, and logging. Start saves the edited configuration and waits for the admin
 * port and for every application folder to load. After that, the tests call the server through the
 * returned ApplicationServer proxy. EventApplication is registered as an application type from the
 * copied test assembly. It checks that application logging and published events reach the server
 * log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using Seldenex.AppServer;
using Seldenex.AppServer.Clustering;
using Seldenex.Security;
using Xunit;

namespace Seldenex.Tests
{
	/// <summary>
	/// An application of the tests' own, with a published event.
	/// </summary>
	public class EventApplication : ApplicationBase
	{
		/// <summary>
		/// When the event is fired, ApplicationLogAndPublishedEventsReachTheServerLog expects the
		/// server log to record "Event &lt;System.EventHandler&gt; Received:".
		/// </summary>
		[PublishedEvent]
		public event EventHandler Fired;

		public override void Load()
		{
			base.Load();
			// The test looks for this line under the logger App.events.
			Log.Info("EventApplication says hello");
		}

		public void Fire()
		{
			// Fire expects at least one subscriber; with none, the event field is null and
			// invoking it throws NullReferenceException.
			Fired(this, EventArgs.Empty);
		}
	}

	public class ServerTests
	{
		[Fact]
		public void NoOptionPrintsTheUsage()
		{
			// With no option the program only prints its usage, so reading standard output to its
			// end finishes once the process exits.
			Process p = ServerProcess.Run(ServerProcess.RunDir, "mono", "AppServer.exe");
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.Contains("Usage: AppServer [options]", output);
			Assert.Contains("--run", output);
		}

		[Fact]
		public void ConsoleRunAnswersOnTheAdminPortUntilEnter()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationServer proxy = server.Start();
				NodeInfo[] nodes = proxy.GetNodes();
				Assert.Equal("MonoAppServer-Unix", nodes[0].InstanceName);
				Assert.Equal(server.AdminPort, nodes[0].AdminPort);
				Assert.False(proxy.SecurityManager.IsReadOnly);

				// Stop presses Enter, and the console run must then exit with code 0.
				Assert.Equal(0, server.Stop());
				Assert.Contains("Mono Application Server", server.Output);
				Assert.Contains("log4net shutdown", server.StartupLog);
			}
		}

		[Fact]
		public void ServiceRunStopsWhenItsPidIsKilled()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// Start is not used here, so the edited configuration with the free ports has to
				// be saved by hand.
				server.Config.Save(Path.Combine(server.Folder, "AppServer.exe.config"));
				string lockFile = Path.Combine(server.Folder, "service.lock");
				// The command line that the service installer registers
				ServerProcess.Run(server.Folder, "mono-service", "-l:" + lockFile + " -d:" + server.Folder + " AppServer.exe /s -n=MonoAppServer-Unix -d=\"Mono Application Server\"").WaitForExit();
				// No process is passed, because the mono-service launcher has already been waited
				// on and exited, and WaitForPort would throw on an exited process.
				ServerProcess.WaitForPort(server.AdminPort, null);
				Assert.Contains("Running as service", server.StartupLog);

				// The lock file holds the daemon's pid, and the daemon disappears from /proc once
				// it has ended.
				string pid = File.ReadAllText(lockFile).Trim();
				Process.Start("kill", pid).WaitForExit();
				Assert.True(ServerProcess.Eventually(() => !Directory.Exists("/proc/" + pid)));
			}
		}

		[Fact]
		public void MissingRequiredElementStopsTheStart()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// Without the security element the server exits at startup, so WaitForPort in
				// Start throws InvalidOperationException.
				server.Instance.RemoveChild(server.Instance.SelectSingleNode("security"));
				Assert.Throws<InvalidOperationException>(() => server.Start());
				Assert.Contains("Missing configuration element: security", server.StartupLog);
			}
		}

		[Fact]
		public void AdministratorManagesUsersOverRemoting()
		{
			using (ServerProcess server = new ServerProcess())
			{
				SecurityManager security = server.Start().SecurityManager;
				User bob = new User();
				bob.Username = "bob";
				bob.Password = PasswordContainer.FromClearText("SHA256", "secret");

				// A failed login returns null rather than throwing.
				Assert.Null(security.Authenticate("admin", "wrong"));
				Exception e = Assert.Throws<InvalidOperationException>(() => security.SaveUser(bob));
				Assert.Equal("Not logged in", e.Message);

				// After a successful login, later calls through the same proxy run as admin.
				Assert.NotNull(security.Authenticate("admin", "admin"));
				Assert.Equal("admin", security.CurrentUser.Username);
				security.SaveUser(bob);
				Assert.Equal(new string[] { "admin", "bob" }, Array.ConvertAll(security.GetUserList(), u => u.Username));
				Assert.True(security.GetUser("bob").Password.IsEqual("secret"));

				security.DeleteUser(bob);
				Assert.Null(security.GetUser("bob"));
				// The delete is written through to users.xml.
				Assert.DoesNotContain("bob", File.ReadAllText(Path.Combine(server.Folder, "users.xml")));

				// A call whose session can't be looked up runs as nobody, not as the caller before it
				CallContext.SetData("Security.SessionID", new LogicalCallContextData(null));
				Assert.False(security.IsLoggedIn);
				// Clearing the slot keeps the empty session data off later calls on this thread.
				CallContext.FreeNamedDataSlot("Security.SessionID");
			}
		}

		[Fact]
		public void ApplicationLogAndPublishedEventsReachTheServerLog()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// The assembly name resolves because ServerProcess copies Seldenex.Tests.dll into
				// the server folder.
				server.AddApplicationType("EventApplication", "Seldenex.Tests", typeof(EventApplication).FullName);
				// The application is added before Start, which waits until as many applications
				// have loaded as there are app.config folders.
				server.AddApplication("events", "<application name='events' type='EventApplication' />");
				ApplicationServer proxy = server.Start();

				((EventApplication)proxy.Applications["events"]).Fire();

				XmlDocument log = new XmlDocument();
				// Log entries arrive asynchronously, so the test polls until the event line
				// appears and only then parses the log.
				Assert.True(ServerProcess.Eventually(() => proxy.GetLogEntries().Contains("Received:")));
				log.LoadXml(proxy.GetLogEntries());
				XmlNamespaceManager ns = new XmlNamespaceManager(log.NameTable);
				ns.AddNamespace("log4net", "http://logging.apache.org/log4net/LogSchema");
				// The entries come wrapped in a root element, with log4net events in the log4net
				// schema namespace.
				Assert.NotNull(log.SelectSingleNode("/root/log4net:event[@logger='App.events']/log4net:message[.='EventApplication says hello']", ns));
				Assert.Contains("Event <System.EventHandler> Received:  Seldenex.Tests.EventApplication", log.InnerText);
			}
		}
	}
}
