/*
 * Checks how ConfigEntry, ServerConfiguration, ServerInstanceConfig and AppServerOptions read
 * their input. The XML is built from inline strings through Xml, and Server wraps an instance body
 * and application types in an appServer element. The tests cover defaults, required settings that
 * throw ConfigurationException naming what is missing, and a binary-serialized instance config
 * that still gives the same values.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Seldenex.AppServer;
using Seldenex.AppServer.Configuration;
using Seldenex.Configuration;
using Xunit;

namespace Seldenex.Tests
{
	public class ConfigurationTests
	{
		static XmlElement Xml(string text)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(text);
			return doc.DocumentElement;
		}

		/// <summary>
		/// Minimal valid instance named 'one'. {0} takes extra child elements.
		/// </summary>
		const string Instance = "<serverInstance name='one' adminPort='1' loggingPort='2'><security storageProvider='S' />{0}</serverInstance>";

		static ServerConfiguration Server(string instanceBody, string types)
		{
			return new ServerConfiguration(Xml("<appServer>" + string.Format(Instance, instanceBody) + "<applicationTypes>" + types + "</applicationTypes></appServer>"));
		}

		[Fact]
		public void ReadSettingTakesAttributesTextDefaultsAndRequiredSettings()
		{
			ConfigEntry entry = new ConfigEntry(Xml("<a x='1'><b>text</b></a>"));
			// A path starting with @ reads an attribute, and a plain name reads a child element's
			// text.
			Assert.Equal("1", entry.ReadSetting("@x"));
			Assert.Equal("text", entry.ReadSetting("b"));
			Assert.Equal("d", entry.ReadSetting("@y", "d"));
			// With required set to false, a missing setting gives the default, here null. With
			// required set to true it throws, and the message names the path.
			Assert.Null(entry.ReadSetting("@y", null, false));
			Assert.Contains("@y", Assert.Throws<ConfigurationException>(() => entry.ReadSetting("@y", null, true)).Message);
			// The one-argument form treats a missing setting as required.
			Assert.Throws<ConfigurationException>(() => entry.ReadSetting("c"));
		}

		[Fact]
		public void SelectEntriesIsNullWhenNothingMatches()
		{
			ConfigEntry entry = new ConfigEntry(Xml("<a><b n='1' /><b n='2' /></a>"));
			// Matches come back in document order.
			Assert.Equal(new string[] { "1", "2" }, Array.ConvertAll(entry.SelectEntries("b"), e => e.ReadSetting("@n")));
			// No match gives null from both SelectEntries and SelectEntry, not an empty array.
			Assert.Null(entry.SelectEntries("c"));
			Assert.Null(entry.SelectEntry("c"));
			// b[2] is an XPath position, so it counts from 1 and picks the second b.
			Assert.Equal("2", entry.SelectEntry("b[2]").ReadSetting("@n"));
		}

		[Fact]
		public void ServerConfigurationBuildsInstancesAndTypes()
		{
			ServerConfiguration config = Server("<applicationBase path='a' /><applicationBase path='b' />",
				"<applicationType name='T' assembly='A' type='N.T' />");
			ServerInstanceConfig instance = config.GetInstance("one");
			// Each applicationBase element adds one path, in document order.
			Assert.Equal(new string[] { "a", "b" }, instance.ApplicationBaseDir);
			Assert.Equal(1, instance.AdminPort);
			Assert.False(instance.ClusterEnabled);
			// With no sysInfo element, no sample collector class is set.
			Assert.Null(instance.SampleCollectorClass);
			Assert.Equal("N.T", config.ApplicationType[0].TypeName);
			// Asking for an instance that is not configured throws, and the message names it.
			Assert.Contains("two", Assert.Throws<ConfigurationException>(() => config.GetInstance("two")).Message);
		}

		[Fact]
		public void MissingElementsStopTheConfiguration()
		{
			// An empty applicationTypes element is refused, with the path of the missing element
			// in the message.
			Assert.Contains("applicationTypes/applicationType", Assert.Throws<ConfigurationException>(() => Server("", "")).Message);
			Assert.Contains("serverInstance", Assert.Throws<ConfigurationException>(() => new ServerConfiguration(Xml("<appServer />"))).Message);
			Assert.Contains("@adminPort", Assert.Throws<ConfigurationException>(() => new ServerInstanceConfig(Xml("<serverInstance loggingPort='2' />"))).Message);
		}

		[Fact]
		public void InstanceConfigCrossesDomainsAsItsXml()
		{
			ServerInstanceConfig instance = Server("<cluster name='c' localAddr='0.0.0.0' mcastAddr='239.1.2.3' /><sysInfo sampleCollector='X' />", "<applicationType name='T' assembly='A' type='N.T' />").GetInstance("one");
			MemoryStream stream = new MemoryStream();
			// A round trip through BinaryFormatter must rebuild the cluster, sysInfo and security
			// values.
			new BinaryFormatter().Serialize(stream, instance);
			stream.Position = 0;
			ServerInstanceConfig copy = (ServerInstanceConfig)new BinaryFormatter().Deserialize(stream);

			Assert.Equal("one", copy.InstanceName);
			Assert.Equal("239.1.2.3", copy.mcastGroup.ToString());
			// sysInfo gave no sample count, so 60 is the value the copy reports.
			Assert.Equal(60, copy.SampleCount);
			Assert.Equal("S", copy.SecurityStorageClass);
		}

		[Fact]
		public void OptionsLeaveSlashArgumentsAndTakeValues()
		{
			AppServerOptions options = new AppServerOptions();
			// Default service name before any arguments are read.
			Assert.Equal("MonoAppServer-Unix", options.serviceName);
			options.ProcessArgs(new string[] { "-r", "-n=Other", "/s" });
			Assert.True(options.run);
			Assert.False(options.install);
			Assert.Equal("Other", options.serviceName);
			// -r sets run and -n= sets the service name. The slash argument /s is left over for
			// the caller.
			Assert.Equal(new string[] { "/s" }, options.RemainingArguments);
		}
	}
}
