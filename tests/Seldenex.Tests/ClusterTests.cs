/*
 * Tests cluster membership, load calculation, machine monitoring and the port balancer. Multicast
 * tests run inside a Linux network namespace made by InNamespace, so the process needs the right
 * to run ip netns. Inside it, servers are launched through ip netns exec, and Nodes queries a
 * server's node list from a csharp client in the same namespace. Other tests check that membership
 * messages and load weights read the same under a German culture, and that the monitor's samples
 * agree with /proc.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Seldenex.AppServer;
using Seldenex.AppServer.Clustering;
using Seldenex.AppServer.Configuration;
using Seldenex.AppServer.SysInfo;
using Seldenex.Configuration;
using Xunit;

namespace Seldenex.Tests
{
	public class ClusterTests
	{
		/// <summary>
		/// Adds a cluster element to the instance config before the server starts. nodeTimeout is
		/// 2000 ms, and the cluster's Linux load calculator gets an empty loadCalculator child. The
		/// element is returned so callers can change an attribute.
		/// </summary>
		static XmlElement AddCluster(ServerProcess server, int mcastPort)
		{
			XmlElement cluster = server.Config.CreateElement("cluster");
			cluster.SetAttribute("name", "test");
			cluster.SetAttribute("localAddr", "0.0.0.0");
			cluster.SetAttribute("mcastAddr", "239.7.7.7");
			cluster.SetAttribute("mcastPort", mcastPort.ToString());
			cluster.SetAttribute("nodeTimeout", "2000");
			cluster.SetAttribute("loadCalculator", "Seldenex.AppServer.Clustering.LinuxLoadCalculator, Seldenex.AppServer.LinuxLoadCalculator");
			cluster.AppendChild(server.Config.CreateElement("loadCalculator"));
			server.Instance.AppendChild(cluster);
			return cluster;
		}

		static void Run(string fileName, string arguments)
		{
			// Runs from the root folder and fails the test on any non-zero exit code.
			Process p = ServerProcess.Run("/", fileName, arguments);
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
		}

		/// <summary>
		/// The instance's nodes as "name=rating" lines, read by a remoting client in the namespace.
		/// </summary>
		static string Nodes(string ns, ServerProcess server)
		{
			// The client connects by machine name and the admin port, and prints one name=rating
			// line per node.
			string code = "foreach (var n in Seldenex.AppServer.ApplicationServer.GetApplicationServer(System.Environment.MachineName, " + server.AdminPort +
				").GetNodes()) Console.WriteLine(n.InstanceName + \"=\" + n.PerfRating);";
			// The client must run inside the namespace, or it could not reach a server started
			// there.
			Process p = ServerProcess.Run(server.Folder, "ip", "netns exec " + ns + " csharp -r:" + Path.Combine(server.Folder, "Seldenex.AppServer.dll") + " -e '" + code + "'");
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}

		/// <summary>
		/// Runs test in a network namespace of its own, so that multicast stays inside it.
		/// </summary>
		static void InNamespace(Action<string> test)
		{
			// The name includes the process id, so namespaces from concurrent test runs do not
			// collide.
			string ns = "appserver" + Process.GetCurrentProcess().Id;
			Run("ip", "netns add " + ns);
			try
			{
				Run("ip", "netns exec " + ns + " ip link set lo up multicast on");
				Run("ip", "netns exec " + ns + " ip route add 224.0.0.0/4 dev lo");
				Directory.CreateDirectory("/etc/netns/" + ns);
				// ip netns exec mounts files under /etc/netns/<name> over /etc, so inside the
				// namespace the machine name resolves to loopback.
				File.WriteAllText("/etc/netns/" + ns + "/hosts", "127.0.0.1 localhost " + Environment.MachineName + "\n");
				test(ns);
			}
			finally
			{
				// Runs even when the test fails, so neither the namespace nor its hosts folder is
				// left behind.
				Run("ip", "netns del " + ns);
				Directory.Delete("/etc/netns/" + ns, true);
			}
		}

		static double Load(string nodes, string instance)
		{
			// Parses what follows "instance=" on that instance's line in the current culture.
			// First throws if the instance is not listed.
			return double.Parse(nodes.Split('\n').First(l => l.StartsWith(instance + "=")).Substring(instance.Length + 1));
		}

		[Fact]
		public void InstancesSeeEachOtherAndDropOneThatStops()
		{
			InNamespace(ns =>
			{
				using (ServerProcess first = new ServerProcess())
				using (ServerProcess second = new ServerProcess())
				{
					int mcastPort = ServerProcess.FreePort();
					AddCluster(first, mcastPort);
					// Both instances share one multicast port, so each hears the other's
					// membership messages.
					AddCluster(second, mcastPort);
					second.Instance.SetAttribute("name", "Second");
					first.Launch("ip", "netns exec " + ns + " mono AppServer.exe -r");
					// A node of another culture writes its load as the others read it
					second.Launch("ip", "netns exec " + ns + " env LANG=de_DE.UTF-8 mono AppServer.exe -r -n=Second");

					string nodes = "";
					// Eventually retries until the predicate holds. On failure the message shows
					// the last node list and the server output.
					Assert.True(ServerProcess.Eventually(() => (nodes = Nodes(ns, first)).Contains("Second=")), nodes + first.Output);
					Assert.InRange(Load(nodes, "Second"), 0, 100);
					Assert.True(ServerProcess.Eventually(() => (nodes = Nodes(ns, second)).Contains("MonoAppServer-Unix=")), nodes + second.Output);
					Assert.InRange(Load(nodes, "MonoAppServer-Unix"), 0, 100);

					// A member whose name this machine can't resolve is passed over
					Run("ip", "netns exec " + ns + " csharp -e 'var b = System.Text.Encoding.ASCII.GetBytes(\"nosuchhost:X:1:8300\"); new System.Net.Sockets.UdpClient().Send(b, b.Length, \"239.7.7.7\", " + mcastPort + ");'");
					// Gives the first server time to receive the bogus member message and handle
					// it.
					Thread.Sleep(2000);
					// The host name "nosuchhost" cannot be resolved inside the namespace, and the
					// first server must survive that message.
					Assert.False(first.Process.HasExited, first.Output);

					second.Stop();
					// Once Second stops sending, it must drop out of the first server's node list
					// after the 2000 ms nodeTimeout.
					Assert.True(ServerProcess.Eventually(() => !Nodes(ns, first).Contains("Second=")));
				}
			});
		}

		[Fact]
		public void ClusteredServiceStopsWhenItsPidIsKilled()
		{
			InNamespace(ns =>
			{
				using (ServerProcess server = new ServerProcess())
				{
					AddCluster(server, ServerProcess.FreePort());
					// Written next to AppServer.exe, so the process that mono-service starts picks
					// up the cluster settings.
					server.Config.Save(Path.Combine(server.Folder, "AppServer.exe.config"));
					string lockFile = Path.Combine(server.Folder, "service.lock");
					Run("ip", "netns exec " + ns + " mono-service -l:" + lockFile + " -d:" + server.Folder + " AppServer.exe /s");
					// Started once its three applications are loaded
					Assert.True(ServerProcess.Eventually(() => Nodes(ns, server).Contains("MonoAppServer-Unix=") && server.ServerLog.Split(new string[] { ") loaded from " }, StringSplitOptions.None).Length == 4));

					// The service's process id is read back from the lock file given with -l.
					string pid = File.ReadAllText(lockFile).Trim();
					// Plain kill sends SIGTERM, which the service must handle by exiting.
					Run("kill", pid);
					bool stopped = ServerProcess.Eventually(() => !Directory.Exists("/proc/" + pid));
					// The forced kill runs before the assertion, so a service that ignored SIGTERM
					// does not outlive the test.
					Process.Start("kill", "-9 " + pid).WaitForExit();
					Assert.True(stopped);
				}
			});
		}

		[Fact]
		public void LoadsAndWeightsReadTheSameInAnyCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// de-DE writes decimals with a comma. The expected text below uses a dot, so load
			// formatting must not follow the thread culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				MembershipMessage message = new MembershipMessage("NodeB", "B", 1.5f, 8300);
				message.MachineLoad = 2.25f;
				byte[] bytes = message.ToBytes();
				Assert.Equal("NodeB:B:2.25:8300", Encoding.ASCII.GetString(bytes));
				// Parsing the bytes back must give 2.25 again, not a value misread under the comma
				// culture.
				Assert.Equal(2.25f, new MembershipMessage(bytes, bytes.Length).MachineLoad);

				// A weight read as 1 instead of 0.001 gives a load of whole percents
				XmlDocument doc = new XmlDocument();
				// With weight 0.001, a processor time of at most 100% gives a load of at most 0.1.
				doc.LoadXml("<loadCalculator refreshTime='20'><counter category='Processor' instanceName='_Total' counterName='% Processor Time' weight='0.001' /></loadCalculator>");
				LinuxLoadCalculator linux = new LinuxLoadCalculator();
				linux.Configure(new ConfigEntry(doc.DocumentElement));
				DefaultLoadCalculator counters = new DefaultLoadCalculator();
				counters.Configure(new ConfigEntry(doc.DocumentElement));
				// The first reading only sets a baseline, and the 300 ms sleep gives the next
				// reading an interval to measure.
				counters.GetCurrentLoad();
				Thread.Sleep(300);
				// The Linux calculator must give a non-zero load that still stays at or under 100
				// × 0.001 = 0.1.
				Assert.InRange(linux.GetCurrentLoad(), 0.0001f, 0.1f);
				Assert.InRange(counters.GetCurrentLoad(), 0, 0.1f);
				linux.Dispose();
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ProcessorTimeIsMeasuredSinceThePreviousReading()
		{
			ProcInfo processor = new ProcInfo("Processor", "_Total", "% Processor Time");
			// The first NextValue sets the baseline that the second reading is measured from.
			processor.NextValue();
			// Every processor busy until the second reading
			DateTime end = DateTime.Now.AddMilliseconds(500);
			// One spinning thread per processor for 500 ms keeps every processor near full use
			// until the second reading.
			Thread[] busy = new Thread[Environment.ProcessorCount];
			for (int i = 0; i < busy.Length; i++)
			{
				busy[i] = new Thread(() => { while (DateTime.Now < end) { } });
				busy[i].Start();
			}
			foreach (Thread t in busy)
				t.Join();
			Assert.InRange(processor.NextValue(), 80, 100);
		}

		[Fact]
		public void DisposedMembershipStopsAndWithoutAClusterThereAreNoMachines()
		{
			// Minimal instance XML. {0} takes an optional cluster element.
			const string instance = "<serverInstance adminPort='1' loggingPort='2'><security storageProvider='S' />{0}</serverInstance>";
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(string.Format(instance, ""));
			// Without a cluster element, ClusterServices reports no machines rather than failing.
			Assert.Empty(new ClusterServices(new ServerInstanceConfig(doc.DocumentElement)).GetMachines());

			InNamespace(ns =>
			{
				// A script in the temp folder, named after the namespace, builds a
				// ClusterMembership and disposes it at once.
				string script = Path.Combine(Path.GetTempPath(), ns + ".cs");
				File.WriteAllText(script, "var doc = new System.Xml.XmlDocument();\n" +
					"doc.LoadXml(\"" + string.Format(instance, "<cluster name='t' localAddr='0.0.0.0' mcastAddr='239.7.7.7' mcastPort='" + ServerProcess.FreePort() + "' />") + "\");\n" +
					"new Seldenex.AppServer.Clustering.ClusterMembership(log4net.LogManager.GetLogger(\"t\"), new Seldenex.AppServer.Configuration.ServerInstanceConfig(doc.DocumentElement)).Dispose();\n" +
					"Console.WriteLine(\"disposed\");\n");
				string references = string.Join(" ", new string[] { "Seldenex.AppServer", "Seldenex.Configuration", "log4net" }.Select(a => "-r:" + Path.Combine(ServerProcess.RunDir, a + ".dll")));
				Process p = ServerProcess.Run(ServerProcess.RunDir, "ip", "netns exec " + ns + " csharp " + references + " " + script);
				// If Dispose does not return within 30 s, the script never prints "disposed". The
				// process is then killed so the test cannot hang.
				bool exited = p.WaitForExit(30000);
				if (!exited)
					p.Kill();
				File.Delete(script);
				Assert.True(exited);
				Assert.Contains("disposed", p.StandardOutput.ReadToEnd());
			});
		}

		[Fact]
		public void NonMulticastAddressStopsTheStart()
		{
			using (ServerProcess server = new ServerProcess())
			{
				AddCluster(server, 5011).SetAttribute("mcastAddr", "10.1.2.3");
				// The admin port may open before the cluster refuses the address
				Assert.ThrowsAny<Exception>(() => server.Start());
				// The server process must exit on its own within 20 s, and its startup log must
				// give the reason.
				Assert.True(server.Process.WaitForExit(20000));
				Assert.Contains("Multicast addresses must have the range", server.StartupLog);
			}
		}

		[Fact]
		public void MonitorSamplesThisMachine()
		{
			using (ServerProcess server = new ServerProcess())
			{
				ApplicationServer proxy = server.Start();
				Assert.Contains(proxy.GetMonitorStaticSample().Items, e => e.Name == "Processors" && e.Value == Environment.ProcessorCount.ToString());

				// Dynamic samples are collected over time, so the test waits for the first one.
				Assert.True(ServerProcess.Eventually(() => proxy.GetMonitorDynamicSamples().Length > 0));
				SampleEntry[] entries = proxy.GetMonitorDynamicSamples()[0].Items;
				// There is one CPU LoadPercentage entry per processor, and each must be between 0
				// and 100.
				Assert.Equal(Environment.ProcessorCount, entries.Count(e => e.Category.StartsWith("CPU") && e.Name == "LoadPercentage"));
				Assert.All(entries.Where(e => e.Name == "LoadPercentage"), e => Assert.InRange(int.Parse(e.Value), 0, 100));
				long free = long.Parse(entries.Single(e => e.Name == "FreePhysicalMemory").Value);
				long procFree = long.Parse(File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemFree:")).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
				// MemFree in /proc/meminfo is in kB. The reported free memory must be within ±20%
				// of it, with integer bounds, for example 8000 to 12000 for 10000.
				Assert.InRange(free, procFree * 8 / 10, procFree * 12 / 10);
			}
		}

		[Fact]
		public void MonitorIsOffWithoutSysInfo()
		{
			using (ServerProcess server = new ServerProcess())
			{
				// Without the sysInfo element, both monitor calls return null instead of empty
				// samples.
				server.Instance.RemoveChild(server.Instance.SelectSingleNode("sysInfo"));
				ApplicationServer proxy = server.Start();
				Assert.Null(proxy.GetMonitorStaticSample());
				Assert.Null(proxy.GetMonitorDynamicSamples());
			}
		}

		[Fact]
		public void BalancerForwardsToTheDestinationPort()
		{
			// Port 0 lets the system pick a free destination port. The thread accepts one
			// connection and echoes up to 4 bytes from a single read.
			TcpListener destination = new TcpListener(IPAddress.Any, 0);
			destination.Start();
			new Thread(() =>
			{
				using (TcpClient c = destination.AcceptTcpClient())
				{
					byte[] buffer = new byte[4];
					int read = c.GetStream().Read(buffer, 0, 4);
					c.GetStream().Write(buffer, 0, read);
				}
			}).Start();

			using (ServerProcess server = new ServerProcess())
			{
				int listen = ServerProcess.FreePort();
				// The balancer type is registered by assembly and type name, since it is not among
				// the instance's default types.
				server.AddApplicationType("BalancerApplication", "Seldenex.AppServer.Balancer", "Seldenex.AppServer.Clustering.BalancerApplication");
				server.AddApplication("balancer", "<application name='balancer' type='BalancerApplication'><portMap><port listen='" + listen +
					"' destination='" + ((IPEndPoint)destination.LocalEndpoint).Port + "' /></portMap></application>");
				ApplicationBase balancer = server.Start().Applications["balancer"];

				using (TcpClient client = new TcpClient("localhost", listen))
				{
					client.GetStream().Write(new byte[] { 1, 2, 3, 4 }, 0, 4);
					byte[] reply = new byte[4];
					int read = 0;
					// A TCP Read may return fewer bytes than asked for, so the loop reads until
					// all 4 echoed bytes arrive.
					while (read < 4)
						read += client.GetStream().Read(reply, read, 4 - read);
					Assert.Equal(new byte[] { 1, 2, 3, 4 }, reply);
				}
				balancer.Unload();
				// Unloading the balancer closes its listening port, so a new connection is
				// refused.
				Assert.Throws<SocketException>(() => new TcpClient("localhost", listen));
			}
			destination.Stop();
		}

		[Fact]
		public void LoadCalculatorsGiveLoadsWithinZeroToHundred()
		{
			XmlDocument doc = new XmlDocument();
			// No counters are configured here, unlike the weighted counter in the culture test.
			doc.LoadXml("<loadCalculator refreshTime='20' />");
			ConfigEntry config = new ConfigEntry(doc.DocumentElement);

			LinuxLoadCalculator linux = new LinuxLoadCalculator();
			linux.Configure(config);
			DefaultLoadCalculator counters = new DefaultLoadCalculator();
			counters.Configure(config);
			counters.GetCurrentLoad();
			Thread.Sleep(300);
			// The Linux calculator must report some load above 0.01 even with no counters, while
			// the counter-based one may report 0.
			Assert.InRange(linux.GetCurrentLoad(), 0.01f, 100);
			Assert.InRange(counters.GetCurrentLoad(), 0, 100);
			linux.Dispose();
		}
	}
}
