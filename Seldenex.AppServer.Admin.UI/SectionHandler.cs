using System.Xml;
using System.Configuration;
using Seldenex.Configuration;

namespace Seldenex.AppServer.Admin.UI
{
	public class SectionHandler : IConfigurationSectionHandler
	{
		public SectionHandler()
		{
		}

		/// <summary>
		/// Create a new ConfigEntry based on the specified XmlNode.
		/// </summary>
		public object Create(object parent, object configContext, XmlNode section)
		{
            // The returned object is what ConfigurationManager.GetSection yields for this section.
            return new ConfigEntry(section);
		}

	}
}
