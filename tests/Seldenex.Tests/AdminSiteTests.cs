/*
 * Drives the admin site end to end over HTTP. Each test starts a ServerProcess in a using block,
 * logs in as admin/admin through the login form and posts pages back as a browser would: image
 * buttons as .x and .y coordinates, link buttons as __EVENTTARGET. It then checks both the
 * returned HTML and the server state through the ApplicationServer proxy that Start returns. Extra
 * applications are added with AddApplication before Start, since they must exist when the server
 * loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Seldenex.AppServer;
using Xunit;

namespace Seldenex.Tests
{
	/// <summary>
	/// The admin site as its administrator uses it, served by the server's AdminApplication.
	/// </summary>
	public class AdminSiteTests
	{
		/// <summary>
		/// The login form is fetched through default.aspx, which leads to the login page, and the
		/// returned browser keeps the session for later requests.
		/// </summary>
		static Browser LogIn(ServerProcess server)
		{
			Browser browser = new Browser(server.ApplicationPort("admin"));
			browser.Post(browser.Get("default.aspx"), "UsernameBox", "admin", "PasswordBox", "admin", "LoginButton", "Login");
			return browser;
		}

		static string Click(Browser browser, string html, string imageButton)
		{
			// An image button reports its click position as name.x and name.y; any coordinates do.
			return browser.Post(html, imageButton + ".x", "1", imageButton + ".y", "1");
		}

		static string Tab(Browser browser, string html, string link)
		{
			// A link button posts back its control id as the event target, with an empty argument.
			return browser.Post(html, "__EVENTTARGET", link, "__EVENTARGUMENT", "");
		}

		[Fact]
		public void LoginRefusesAWrongPasswordAndOpensTheClusterSummary()
		{
			using (ServerProcess server = new ServerProcess())
			{
				server.Start();
				Browser browser = new Browser(server.ApplicationPort("admin"));
				string login = browser.Get("default.aspx");
				// An unauthenticated request lands on the login page.
				Assert.Contains("/login.aspx", browser.Url);
				Assert.Contains("Login failed", browser.Post(login, "UsernameBox", "admin", "PasswordBox", "wrong", "LoginButton", "Login"));

				// The same login HTML is posted again, so a failed attempt needs no fresh page.
				string summary = browser.Post(login, "UsernameBox", "admin", "PasswordBox", "admin", "LoginButton", "Login");
				Assert.EndsWith("/default.aspx", browser.Url);
				// The link is HTML-encoded, hence "&amp;" between the query values.
				Assert.Contains("node.aspx?node=" + Environment.MachineName + "&amp;instance=MonoAppServer-Unix", summary);
				Assert.Contains("Manage Users", browser.Get(""));
				Assert.Contains("Administrator", Tab(browser, summary, "ManageUsersLink"));
				Assert.EndsWith("/users.aspx", browser.Url);
			}
		}

		[Fact]
		public void NodePageListsApplicationsTheSampleAndTheGraph()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// The balancer's type comes from an assembly of its own, which the site must find too
				server.AddApplication("balancer", "<application name='balancer' type='BalancerApplication'><portMap><port listen='" + ServerProcess.FreePort() + "' destination='" + server.AdminPort + "' /></portMap></application>");
				server.Start();
				Browser browser = LogIn(server);
				string node = browser.Get("node.aspx?node=" + Environment.MachineName + "&instance=MonoAppServer-Unix");
				// Singleline lets ".*?" cross lines, so the name, status and type of a row must
				// appear in this order.
				Assert.Matches(new Regex("greeting</a>.*?Loaded.*?RemotingApplication", RegexOptions.Singleline), node);
				Assert.Matches(new Regex("balancer</a>.*?Loaded.*?BalancerApplication", RegexOptions.Singleline), node);
				Assert.Contains("Processors", node);

				byte[] graph = browser.Send("nodegraph.axd", null, null);
				Assert.Equal("image/png", browser.ContentType);
				// A PNG file always starts with these four signature bytes.
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, graph.Take(4).ToArray());
			}
		}

		[Fact]
		public void ApplicationPageShowsEachTabAndUnloadsReloadsAndDeletes()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationServer proxy = server.Start();
				Browser browser = LogIn(server);

				string ftp = browser.Get("app.aspx?name=ftp");
				Assert.Contains("FTP Application Configuration", ftp);
				Assert.Contains(server.ApplicationPort("ftp").ToString(), ftp);
				string files = Tab(browser, ftp, "ViewFilesLink");
				// The href holds "&amp;" in its query, so it is decoded before it is requested.
				string link = System.Web.HttpUtility.HtmlDecode(Regex.Match(files, "href=\"(file\\.aspx\\?name=[^\"]*welcome.txt)\"").Groups[1].Value);
				Assert.StartsWith("Welcome", Encoding.UTF8.GetString(browser.Send(link, null, null)));
				Assert.StartsWith("text/plain", browser.ContentType);
				using (TcpClient session = new TcpClient("localhost", server.ApplicationPort("ftp")))
				{
					StreamReader reader = new StreamReader(session.GetStream());
					StreamWriter writer = new StreamWriter(session.GetStream());
					// The greeting and both login replies are read, so the session is logged in
					// before the sessions tab is checked.
					reader.ReadLine();
					writer.Write("USER admin\r\nPASS admin\r\n");
					writer.Flush();
					reader.ReadLine();
					reader.ReadLine();
					Assert.Matches(new Regex("<td>admin</td><td>127\\.0\\.0\\.1:"), Tab(browser, browser.Get("app.aspx?name=ftp"), "ViewSessionsLink"));
				}

				Assert.Contains("System.Web,", Tab(browser, browser.Get("app.aspx?name=admin"), "ViewAssembliesLink"));
				string greeting = browser.Get("app.aspx?name=greeting");
				string unloaded = Click(browser, greeting, "UnloadBtn");
				Assert.Contains("has been unload", unloaded);
				// The proxy checks the server itself, not just the page's message.
				Assert.False(proxy.Applications["greeting"].Loaded);
				Assert.Contains("has been reloaded", Click(browser, unloaded, "ReloadBtn"));
				Assert.True(proxy.Applications["greeting"].Loaded);

				Click(browser, browser.Get("app.aspx?name=greeting"), "DeleteButton");
				Assert.EndsWith("/node.aspx", browser.Url);
				Assert.Null(proxy.Applications["greeting"]);
				// Deleting also removes the application's folder on disk.
				Assert.False(Directory.Exists(Path.Combine(server.Folder, "applications", "greeting")));
			}
		}

		[Fact]
		public void DeployPageDeploysAPackageAndShowsWhyABadOneFails()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationServer proxy = server.Start();
				Browser browser = LogIn(server);
				// A package holding nothing but app.config is enough for a RemotingApplication.
				byte[] package = ApplicationTests.Zip("app.config", "<configuration><application name='shop' type='RemotingApplication' /></configuration>");

				string deploy = browser.Get("deploy.aspx");
				Assert.Contains("uploaded successfully", browser.Upload(deploy, "FileBox", "shop.zip", package, "UploadButton", "Upload"));
				Assert.True(proxy.Applications["shop"].Loaded);
				// A file that is not a zip is refused by name, and an empty upload gets its own
				// message.
				Assert.Contains("not a zip file: notes.txt", browser.Upload(deploy, "FileBox", "notes.txt", Encoding.ASCII.GetBytes("text"), "UploadButton", "Upload"));
				Assert.Contains("No package was given", browser.Upload(deploy, "FileBox", "", new byte[0], "UploadButton", "Upload"));
			}
		}

		[Fact]
		public void UserPagesAddEditAndDeleteAUserWithItsRoles()
		{
			using (ServerProcess server = new ServerProcess())
			{
				server.AddApplication("shop", "<application name='shop' type='RemotingApplication'><roles><role name='clerk' /></roles></application>");
				ApplicationServer proxy = server.Start();
				Browser browser = LogIn(server);

				string added = browser.Get("user.aspx?new");
				Assert.Contains(">shop:clerk</option>", added);
				// The role must be moved into the selected list before Save, or the user is saved
				// without it.
				added = browser.Post(added, "AvailableRoles", "shop:clerk", "SelectButton.x", "1", "SelectButton.y", "1");
				added = browser.Post(added, "UsernameBox", "bob", "FullNameBox", "Bob", "EmailBox", "bob@example.org", "ActiveCheck", "on", "SaveButton.x", "1", "SaveButton.y", "1");
				Assert.EndsWith("/user.aspx?username=bob", browser.Url);
				Assert.Equal(new string[] { "shop:clerk" }, proxy.SecurityManager.GetUser("bob").Roles);
				// The concatenation lets the address be found on either the list page or the saved
				// page.
				Assert.Contains("bob@example.org", browser.Get("users.aspx") + added);

				string edited = Click(browser, browser.Get("user.aspx?username=bob"), "EditButton");
				edited = browser.Post(edited, "SelectedRoles", "shop:clerk", "DeselectButton.x", "1", "DeselectButton.y", "1");
				browser.Post(edited, "FullNameBox", "Robert", "EmailBox", "bob@example.org", "ActiveCheck", "on", "SaveButton.x", "1", "SaveButton.y", "1");
				Assert.Equal("Robert", proxy.SecurityManager.GetUser("bob").FullName);
				// Deselecting before Save leaves the user with no roles at all.
				Assert.Empty(proxy.SecurityManager.GetUser("bob").Roles);

				Click(browser, browser.Get("user.aspx?username=bob"), "DeleteButton");
				Assert.EndsWith("/users.aspx", browser.Url);
				Assert.Null(proxy.SecurityManager.GetUser("bob"));
			}
		}

		[Fact]
		public void LogPageShowsTheNewestFirstAndPages()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationServer proxy = server.Start();
				for (int i = 0; i < 20; i++)
					proxy.SecurityManager.Authenticate("nobody", "wrong");
				Browser browser = LogIn(server);
				// The 20 failed logins and the admin login fill the log, which is written
				// asynchronously; more than 25 events means the first page is full, with more on
				// the next.
				Assert.True(ServerProcess.Eventually(() => Regex.Matches(proxy.GetLogEntries(), "<log4net:event").Count > 25));

				string log = browser.Get("log.aspx");
				// Only cells with ISO timestamps match, and those sort correctly as plain strings.
				string[] times = Regex.Matches(log, "<td>(20[^<]*T[^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
				Assert.Equal(20, times.Length);
				Assert.Equal(times.OrderByDescending(t => t).ToArray(), times);

				// The pager's postback target is read from its link, where the quotes are encoded
				// as "&#39;".
				string pager = Regex.Match(log, "__doPostBack\\(&#39;(LogGrid[^&]*)&#39;").Groups[1].Value;
				string second = browser.Post(log, "__EVENTTARGET", pager, "__EVENTARGUMENT", "");
				string first = Regex.Match(second, "<td>(20[^<]*T[^<]*)</td>").Groups[1].Value;
				// The second page continues the order: its first entry is no newer than the first
				// page's last.
				Assert.True(string.CompareOrdinal(first, times[19]) <= 0);
			}
		}

		[Fact]
		public void FormsSecurityManagerIssuesTheTicketAndSignsOff()
		{
			using (ServerProcess server = new ServerProcess())
			{
				int port = ServerProcess.FreePort();
				string site = server.AddApplication("forms", "<application name='forms' type='WebApplication' port='" + port + "' />");
				// The page is compiled inside the site's own domain, so the security assemblies
				// are copied into its bin folder.
				Directory.CreateDirectory(Path.Combine(site, "bin"));
				foreach (string dll in new string[] { "Seldenex.Security.dll", "Seldenex.Configuration.dll", "log4net.dll" })
					File.Copy(Path.Combine(server.Folder, dll), Path.Combine(site, "bin", dll));
				File.WriteAllText(Path.Combine(site, "default.aspx"), @"<%@ Page Language='C#' %>
<%@ Import Namespace='Seldenex.Security' %>
<script runat='server'>
	class Config : ISecurityManagerConfiguration {
		public string SecurityStorageClass { get { return typeof(FileStorageProvider).AssemblyQualifiedName; } }
		public Seldenex.Configuration.ConfigEntry SecurityConfig { get {
			System.Xml.XmlDocument d = new System.Xml.XmlDocument();
			d.LoadXml(""<security filename='" + Path.Combine(server.Folder, "users.xml") + @"' />"");
			return new Seldenex.Configuration.ConfigEntry(d.DocumentElement); } }
	}
	// One manager for the application: it registers the call context property once
	static FormsSecurityManager security = new FormsSecurityManager(log4net.LogManager.GetLogger(""forms""), new Config());
	protected void Page_Load(object sender, EventArgs e) {
		if (Request[""password""] != null)
			Response.Write(security.Authenticate(""admin"", Request[""password""]) != null);
		else
			// A later request: the forms ticket, but no session in the call context
			System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot(""Security.SessionID"");
		if (Request[""signoff""] != null)
			security.Signoff();
	}
</script>");
				server.Start();
				Browser browser = new Browser(port);

				// The page writes the Boolean result of Authenticate as its whole body.
				Assert.Equal("False", browser.Get("default.aspx?password=wrong"));
				// A failed login sets no forms ticket.
				Assert.DoesNotContain("AUTH=", browser.Headers["Set-Cookie"]);
				Assert.Equal("True", browser.Get("default.aspx?password=admin"));
				// A successful login issues a ticket of at least 20 characters.
				Assert.Matches("AUTH=[^;]{20,}", browser.Headers["Set-Cookie"]);
				browser.Get("default.aspx?signoff=1");
				// Sign-off clears the ticket with an expiry, so the browser drops it.
				Assert.Matches("AUTH=;.*expires=", browser.Headers["Set-Cookie"]);
			}
		}
	}
}
