/*
 * Reads the application server's configuration section into server instance entries and
 * application types, with lookups and plugin loading on top. The constructor fills Instance first,
 * then ApplicationType, each from entries selected out of the section, and throws
 * ConfigurationException when either is missing.
 */
using System;
using System.Configuration;
using System.Xml;
using Seldenex.Configuration;

namespace Seldenex.AppServer.Configuration
{
	/// <summary>
	/// Configuration handler for application server.
	/// </summary>
	public class ServerConfiguration : ConfigEntry
	{
		public ApplicationType[]		ApplicationType;
		public ServerInstanceConfig[]	Instance;

        /// <summary>
        /// Linear, case-sensitive search; the first matching instance wins and no match throws.
        /// </summary>
        public ServerInstanceConfig GetInstance( string Name )
        {
            foreach( ServerInstanceConfig config in Instance )
            {
                if( config.InstanceName == Name ) return config;
            }

            throw new ConfigurationException("Unable to locate configuration for server instance: " + Name );
        }

        public static string GetPlatform()
        {
            // A raw platform value of 128 is reported as "Unix"; any other value returns the enum
            // member's name.
            if( (int) Environment.OSVersion.Platform == 128 )
                return "Unix";
            return Environment.OSVersion.Platform.ToString();
        }

		void ConfigureApplicationTypes( ConfigEntry[] ApplicationTypeConfig )
		{
			if( ApplicationTypeConfig == null || ApplicationTypeConfig.Length == 0 )
				throw new ConfigurationException("Missing configuration elements: applicationTypes/applicationType");

			System.Collections.ArrayList AppTypes = new System.Collections.ArrayList();
			foreach( ConfigEntry AppConfig in ApplicationTypeConfig )
			{
                AppTypes.Add( new ApplicationType( 
                        AppConfig.ReadSetting( "@name" ),
                        AppConfig.ReadSetting( "@assembly" ),
                        AppConfig.ReadSetting( "@type" ) ) );
			}

			ApplicationType = (ApplicationType[]) AppTypes.ToArray( typeof(ApplicationType) );
		}

		void ConfigureServer( ConfigEntry[] ServerConfigList )
		{
			// Only null is rejected, so an empty instance list passes, unlike application types,
			// which need at least one entry. The cast needs the returned array to be a
			// ServerInstanceConfig[] at run time.
			if( ServerConfigList == null )
				throw new ConfigurationException("Missing configuration element: serverInstance");

			Instance = (ServerInstanceConfig[]) ServerConfigList;
		}

		public ServerConfiguration( XmlNode section ) : base( section )
		{
			ConfigureServer( SelectEntries( "serverInstance", typeof(ServerInstanceConfig)) );
			ConfigureApplicationTypes( SelectEntries( "applicationTypes/applicationType" ) );
		}

		public static object LoadPlugin( string typeName, string description )
		{
			// An unresolved name yields null and becomes a ConfigurationException naming the
			// description; the type needs a public parameterless constructor.
			System.Type type = Type.GetType(typeName);
			if( type == null )
				throw new ConfigurationException( string.Format("Missing {0}: {1}", description, typeName ) );

            return Activator.CreateInstance(type);
		}
	}
}
