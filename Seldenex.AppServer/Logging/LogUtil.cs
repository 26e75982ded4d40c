using System.Xml;

using log4net.Config;

using Seldenex.Configuration;

namespace Seldenex.AppServer.Logging
{
	/// <summary>
	/// Logging Utililties class.
	/// </summary>
	public class LogUtil
	{
		/// <summary>
		/// Copies the entry's child nodes, not its attributes, under a new log4net root element in
		/// a separate document. A null Config throws.
		/// </summary>
		public static XmlDocument ImportLogConfig( ConfigEntry Config )
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild( doc.CreateElement( "log4net" ) );

			// Append each child node of the configuration element to the log configuration
			foreach( XmlNode n in Config.AsXmlNode().ChildNodes )
			{
				doc.DocumentElement.AppendChild( doc.ImportNode( n, true ) );
			}

			return doc;
		}
	}
}
