using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace Seldenex.Configuration
{
	/// <summary>
	/// A configuration element read through XPath expressions relative to its node. It serializes
	/// as its XML text, so an entry (and a subclass with the same constructor) can cross into
	/// another application domain.
	/// </summary>
	[Serializable]
	public class ConfigEntry : ISerializable
	{
		private XmlNode _Node;

		public ConfigEntry(XmlNode node)
		{
			_Node = node;
		}

		protected ConfigEntry(SerializationInfo info, StreamingContext context)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(info.GetString("xml"));
			_Node = doc.DocumentElement;
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("xml", _Node.OuterXml);
		}

		public XmlNode AsXmlNode()
		{
			return _Node;
		}

		/// <summary>
		/// A setting with no default must be present.
		/// </summary>
		public string ReadSetting(string xpath)
		{
			return ReadSetting(xpath, null, true);
		}

		public string ReadSetting(string xpath, string defaultValue)
		{
			return ReadSetting(xpath, defaultValue, false);
		}

		/// <summary>
		/// Returns the attribute value or element text that xpath selects, else the default; a
		/// required setting that is missing throws.
		/// </summary>
		public string ReadSetting(string xpath, string defaultValue, bool required)
		{
			XmlNode node = _Node.SelectSingleNode(xpath);
			if (node == null)
			{
				if (required)
					throw new ConfigurationException(string.Format("Missing configuration setting: {0}/{1}", _Node.Name, xpath));
				return defaultValue;
			}
			return node.Value != null ? node.Value : node.InnerText;
		}

		/// <summary>
		/// Null when xpath selects nothing.
		/// </summary>
		public ConfigEntry SelectEntry(string xpath)
		{
			XmlNode node = _Node.SelectSingleNode(xpath);
			return node == null ? null : new ConfigEntry(node);
		}

		public ConfigEntry[] SelectEntries(string xpath)
		{
			return SelectEntries(xpath, typeof(ConfigEntry));
		}

		/// <summary>
		/// Builds an entry of type (a ConfigEntry with an XmlNode constructor) for each node, in
		/// an array of that type; null when xpath selects nothing.
		/// </summary>
		public ConfigEntry[] SelectEntries(string xpath, Type type)
		{
			XmlNodeList nodes = _Node.SelectNodes(xpath);
			if (nodes.Count == 0)
				return null;

			ConfigEntry[] entries = (ConfigEntry[])Array.CreateInstance(type, nodes.Count);
			for (int i = 0; i < nodes.Count; i++)
			{
				try
				{
					entries[i] = (ConfigEntry)Activator.CreateInstance(type, new object[] { nodes[i] });
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}
			return entries;
		}
	}
}
