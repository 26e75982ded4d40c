using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Xml;

using log4net;

using Seldenex.Configuration;
using Seldenex.Security;
using Seldenex.AppServer.Clustering;
using Seldenex.AppServer.Configuration;
using Seldenex.AppServer.Logging;
using Seldenex.AppServer.SysInfo;

namespace Seldenex.AppServer
{
	/// <summary>
	/// One server instance. Construction is the whole start: configuration, log server, security,
	/// the admin endpoint on adminPort, cluster services, the system monitor, then the
	/// applications of every applicationBase root.
	/// </summary>
	public class ApplicationServer : MarshalByRefObject
	{
		private static readonly ILog Log = LogManager.GetLogger("Seldenex.AppServer");

		private ServerConfiguration _Config;
		private ServerInstanceConfig _InstanceConfig;
		private LogServer _LogServer;
		private SecurityManager _SecurityManager;
		private ClusterServices _ClusterServices;
		private ApplicationCollection _Applications = new ApplicationCollection();
		private EventLogger _EventLogger = new EventLogger();

		private ISampleCollector _SampleCollector;
		private Sample _StaticSample;
		private Queue<Sample> _DynamicSamples = new Queue<Sample>();
		private Timer _MonitorTimer;

		public ApplicationServer(string InstanceName)
		{
			_Config = (ServerConfiguration)ConfigurationSettings.GetConfig("appServer");
			if (_Config == null)
				throw new ConfigurationException("Missing configuration section: appServer");
			_InstanceConfig = _Config.GetInstance(InstanceName);

			_LogServer = LogServer.StartLogServer(_InstanceConfig);
			Log.Info("Starting application server instance: " + InstanceName);

			_SecurityManager = new SecurityManager(Log, _InstanceConfig);

			// Publish this object on the admin port
			IDictionary channelProperties = new Hashtable();
			channelProperties["name"] = "AdminChannel";
			// Published references name this machine as the cluster and the admin site do
			channelProperties["useIpAddress"] = false;
			channelProperties["port"] = _InstanceConfig.AdminPort;
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
			ChannelServices.RegisterChannel(new TcpChannel(channelProperties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
			RemotingServices.Marshal(this, "ApplicationServer");
			Log.Info("Admin endpoint listening on port " + _InstanceConfig.AdminPort);

			_ClusterServices = new ClusterServices(_InstanceConfig);
			StartMonitor();
			LoadApplications();
		}

		/// <summary>
		/// A proxy to the server published on host's admin port.
		/// </summary>
		public static ApplicationServer GetApplicationServer(string Host, int Port)
		{
			return (ApplicationServer)Activator.GetObject(typeof(ApplicationServer), string.Format("tcp://{0}:{1}/ApplicationServer", Host, Port));
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public SecurityManager SecurityManager
		{
			get { return _SecurityManager; }
		}

		public ApplicationCollection Applications
		{
			get { return _Applications; }
		}

		internal LogServer LogServer
		{
			get { return _LogServer; }
		}

		internal ServerInstanceConfig InstanceConfig
		{
			get { return _InstanceConfig; }
		}

		/// <summary>
		/// Every live instance of the cluster; this node alone while clustering is off.
		/// </summary>
		public NodeInfo[] GetNodes()
		{
			if (!_InstanceConfig.ClusterEnabled)
				return new NodeInfo[] { new NodeInfo(Environment.MachineName, _InstanceConfig.InstanceName, 1, _InstanceConfig.AdminPort) };

			Hashtable machines = _ClusterServices.GetMachines();
			lock (machines)
			{
				NodeInfo[] nodes = new NodeInfo[machines.Count];
				machines.Values.CopyTo(nodes, 0);
				return nodes;
			}
		}

		/// <summary>
		/// The server log file as XML under one root element.
		/// </summary>
		public string GetLogEntries()
		{
			return _LogServer.LogService.GetLogFile();
		}

		#region System monitor

		void StartMonitor()
		{
			if (_InstanceConfig.SampleCollectorClass == null)
				return;

			_SampleCollector = (ISampleCollector)ServerConfiguration.LoadPlugin(_InstanceConfig.SampleCollectorClass, "Sample Collector");
			_StaticSample = _SampleCollector.CollectStaticSample();
			// The node graph plots one dynamic sample every 10 seconds.
			_MonitorTimer = new Timer(new TimerCallback(CollectDynamicSample), null, 0, 10000);
		}

		void CollectDynamicSample(object state)
		{
			try
			{
				Sample sample = _SampleCollector.CollectDynamicSample();
				lock (_DynamicSamples)
				{
					_DynamicSamples.Enqueue(sample);
					while (_DynamicSamples.Count > _InstanceConfig.SampleCount)
						_DynamicSamples.Dequeue();
				}
			}
			catch (Exception e)
			{
				Log.Error("Sample collection failed", e);
			}
		}

		/// <summary>
		/// Null when the instance has no sysInfo.
		/// </summary>
		public Sample GetMonitorStaticSample()
		{
			return _StaticSample;
		}

		/// <summary>
		/// The last sampleCount dynamic samples, oldest first; null when the instance has no sysInfo.
		/// </summary>
		public Sample[] GetMonitorDynamicSamples()
		{
			if (_SampleCollector == null)
				return null;
			lock (_DynamicSamples)
				return _DynamicSamples.ToArray();
		}

		#endregion

		#region Applications

		void LoadApplications()
		{
			foreach (string root in _InstanceConfig.ApplicationBaseDir)
			{
				DirectoryInfo rootDir = new DirectoryInfo(root);
				if (!rootDir.Exists)
				{
					Log.Warn("Application base not found: " + rootDir.FullName);
					continue;
				}
				foreach (DirectoryInfo dir in rootDir.GetDirectories())
				{
					if (!File.Exists(Path.Combine(dir.FullName, "app.config")))
						continue;
					try
					{
						LoadApplication(dir);
					}
					catch (Exception e)
					{
						Log.Error("Unable to load the application in " + dir.FullName, e);
					}
				}
			}
		}

		/// <summary>
		/// Creates the application that dir's app.config names, configures and loads it, and
		/// attaches its published events to the event logger.
		/// </summary>
		ApplicationBase LoadApplication(DirectoryInfo dir)
		{
			XmlDocument document = new XmlDocument();
			document.Load(Path.Combine(dir.FullName, "app.config"));
			ConfigEntry config = new ConfigEntry(document.DocumentElement);

			string typeName = config.ReadSetting("/configuration/application/@type");
			ApplicationType type = null;
			foreach (ApplicationType t in _Config.ApplicationType)
			{
				if (t.ApplicationTypeName == typeName)
					type = t;
			}
			if (type == null)
				throw new ConfigurationException("Unknown application type: " + typeName);
			string name = config.ReadSetting("/configuration/application/@name");
			if (_Applications[name] != null)
				throw new InvalidOperationException("An application named '" + name + "' is already loaded");

			ApplicationBase app = type.ApplicationFactory();
			app.Configure(this, dir, config);
			app.Load();
			new EventHandlerFactory("PublishedEvent").AttachEventHandlers(app, null, new CommonEventHandlerDelegate(_EventLogger.LogEvent));
			_Applications.Add(app);
			Log.Info(string.Format("Application '{0}' ({1}) loaded from {2}", app.Name, app.Type, dir.FullName));
			return app;
		}

		/// <summary>
		/// Unpacks a zip of one application's folder (app.config at its root) into a new folder of
		/// the first applicationBase root named after the file, and loads it. A package that fails
		/// leaves nothing behind.
		/// </summary>
		public ApplicationBase DeployNewApplication(byte[] data, string fileName)
		{
			// Browsers may send the client's full path
			string name = Path.GetFileNameWithoutExtension(fileName.Substring(fileName.LastIndexOfAny(new char[] { '/', '\\' }) + 1));
			DirectoryInfo dir = new DirectoryInfo(Path.Combine(_InstanceConfig.ApplicationBaseDir[0], name));
			if (name.Length == 0)
				throw new InvalidOperationException("No package was given");
			if (dir.Exists)
				throw new InvalidOperationException("An application folder named '" + name + "' already exists");

			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					if (zip.GetEntry("app.config") == null)
						throw new InvalidOperationException("The package has no app.config at its root");
					zip.ExtractToDirectory(dir.FullName);
				}
				ApplicationBase app = LoadApplication(dir);
				Log.Info("Deployed application: " + app.Name);
				return app;
			}
			catch (Exception e)
			{
				if (Directory.Exists(dir.FullName))
					dir.Delete(true);
				if (e is InvalidDataException)
					throw new InvalidOperationException("The package is not a zip file: " + fileName);
				throw;
			}
		}

		/// <summary>
		/// Unloads the application, removes it from Applications and deletes its folder.
		/// </summary>
		public void UndeployApplication(string name)
		{
			ApplicationBase app = _Applications[name];
			if (app == null)
				throw new InvalidOperationException("No application named: " + name);

			app.Unload();
			_Applications.Remove(app);
			Directory.Delete(app.BaseDirectory, true);
			Log.Info("Undeployed application: " + name);
		}

		#endregion
	}
}
