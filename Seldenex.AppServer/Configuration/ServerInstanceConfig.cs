/*
 * Parses a server instance's XML configuration entry into public fields read by the rest of the
 * server. Both constructors run Init, which reads settings through the ConfigEntry base. Init then
 * handles the cluster, security and sysInfo sections in that order, so a missing security element
 * fails construction only after the cluster settings have been parsed.
 */
using System;
using System.Net;
using System.Xml;
using System.Collections;
using System.Runtime.Serialization;

using Seldenex.Security;
using Seldenex.Configuration;

namespace Seldenex.AppServer.Configuration
{
	[Serializable]
	public class ServerInstanceConfig : ConfigEntry, ISecurityManagerConfiguration
	{
		public int LoggingPort;
		public int AdminPort;
		public string[] ApplicationBaseDir;

		public string       InstanceName;
		public ConfigEntry  ServerLogConfig;
		public ConfigEntry  AppLogConfig;
		public ConfigEntry  EventHandlersConfig;

		public string MachineName;
		public string ClusterName;
		public IPAddress LocalAddr;
		public int mcastPort;
		public IPAddress mcastGroup;
		public int mcastTTL;
		public int NodeTimeout;
		public bool ClusterEnabled;

		private string _SecurityStorageClass;
		private ConfigEntry _SecurityConfig;

		public ConfigEntry LoadCalculatorConfig;
		public string LoadCalculatorClass;
		public string SampleCollectorClass;

		public int SampleCount;

		public string SecurityStorageClass
		{
			get { return _SecurityStorageClass; }
		}

		public ConfigEntry SecurityConfig
		{
			get { return _SecurityConfig; }
		}

		public ServerInstanceConfig(XmlNode node) : base(node)
		{
			Init();
		}

		public ServerInstanceConfig(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Init();
		}

		void Init()
		{
			//Configure multiple application roots
			ArrayList roots = new ArrayList();
			// Each applicationBase child entry supplies one root from its @path. Only when the
			// selection returns null does the @applicationBase attribute (default
			// "./applications") give a single root. An empty array yields no roots.
			ConfigEntry[] entries = SelectEntries("applicationBase");
			if (entries != null)
			{
				foreach(ConfigEntry temp in entries)
					roots.Add(temp.ReadSetting("@path"));
			}
			else
				roots.Add(ReadSetting("@applicationBase", "./applications"));
			ApplicationBaseDir = (string[])roots.ToArray(typeof(string));

			// int.Parse throws when the value is absent or non-numeric, which aborts construction.
			AdminPort = int.Parse( ReadSetting("@adminPort", null, true) );
			LoggingPort = int.Parse( ReadSetting("@loggingPort", null, true) );
			InstanceName = ReadSetting("@name", "MonoAppServer");

			ServerLogConfig = SelectEntry("serverLog");
			AppLogConfig = SelectEntry("applicationLog");

			EventHandlersConfig = SelectEntry("eventHandlers");

			// These sections are parsed after the ports and name, so their failures surface last.
			ConfigureCluster( SelectEntry("cluster") );
			ConfigureSecurity( SelectEntry("security") );
			ConfigureSysInfo( SelectEntry("sysInfo") );
		}

		void ConfigureCluster( ConfigEntry clusterConfig )
		{
			// ClusterEnabled becomes true only if every read and parse below succeeds, since any
			// failure throws before the assignment. Without a cluster element, the multicast
			// fields keep their defaults: zero or null.
			if(clusterConfig != null)
			{
				ClusterName = clusterConfig.ReadSetting("@name", null, true);
				LocalAddr = IPAddress.Parse( clusterConfig.ReadSetting( "@localAddr", "127.0.0.1", true ) );
				mcastPort = int.Parse( clusterConfig.ReadSetting( "@mcastPort", "5011" ) );
				mcastGroup = IPAddress.Parse( clusterConfig.ReadSetting( "@mcastAddr", "224.5.6.7" ) );
				mcastTTL = int.Parse( clusterConfig.ReadSetting( "@ttl", "2" ) );
				NodeTimeout = int.Parse( clusterConfig.ReadSetting( "@nodeTimeout", "2000") );
				LoadCalculatorConfig = clusterConfig.SelectEntry( "loadCalculator" );
				LoadCalculatorClass = clusterConfig.ReadSetting( "@loadCalculator", "Seldenex.AppServer.Clustering.DefaultLoadCalculator,Seldenex.AppServer.DefaultLoadCalculator" );

				// The fact that we make it to this point indicates that cluster configuration is probably valid
				ClusterEnabled = true;
			}
			else
			{
				ClusterEnabled = false;
			}
		}

		void ConfigureSecurity(ConfigEntry SecurityConfig)
		{
			// Security is the only section here whose absence is an error.
			if(SecurityConfig == null)
				throw new System.Configuration.ConfigurationException("Missing configuration element: security");

			_SecurityStorageClass = SecurityConfig.ReadSetting("@storageProvider", null, true);
			_SecurityConfig = SecurityConfig;
		}

		void ConfigureSysInfo(ConfigEntry SysInfoConfig)
		{
			// Without a sysInfo element, SampleCollectorClass stays null and SampleCount stays 0.
			// With the element but no @sampleCount attribute, SampleCount is 60.
			if(SysInfoConfig != null)
			{
				SampleCollectorClass = SysInfoConfig.ReadSetting( "@sampleCollector", null );
				SampleCount = int.Parse( SysInfoConfig.ReadSetting( "@sampleCount", "60" ) );
			}
		}
	}
}
