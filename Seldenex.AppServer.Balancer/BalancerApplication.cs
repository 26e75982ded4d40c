/*
 * Reads a portMap section from the configuration in Configure, then on Load starts one
 * PortMapListener per port entry, relaying connections from its listen port to the destination
 * port on a chosen node. Configure must run before Load. Unload disposes every listener started
 * and empties the list.
 */
using System;
using System.Collections;
using System.IO;
using Seldenex.AppServer;
using Seldenex.Configuration;


namespace Seldenex.AppServer.Clustering {

	public class BalancerApplication : ApplicationBase {

		private ConfigEntry _PortMap;
		/// <summary>
		/// Holds the listeners started by ProcessPortMappings so that Unload can dispose them.
		/// </summary>
		private ArrayList _PortListeners = new ArrayList();

		public BalancerApplication()  {
		}

		#region Overrided Methods
		public override void Configure(ApplicationServer server, DirectoryInfo BaseDir, ConfigEntry Config) {
			base.Configure(server, BaseDir, Config);
			_PortMap = Config.SelectEntry("/configuration/application/portMap");
		}

		/*
		 * When Load is called; we want to initiate our port mappings
		 */
		public override void Load() {
			if(_PortMap != null) {
				ProcessPortMappings();
			} else {
				Log.Warn("No port mappings found");
			}
			base.Load();
		}
		#endregion

		/*
		 * Sets up port mappings that this application hosts
		 */
		private void ProcessPortMappings()  {
			Log.Info("Processing Port Mappings");
			foreach(ConfigEntry e in _PortMap.SelectEntries("port")) {
				// A non-numeric attribute makes Int32.Parse throw, which ends the loop and leaves
				// listeners already started running.
				int listenPort = Int32.Parse(e.ReadSetting("@listen"));
				int destPort = Int32.Parse(e.ReadSetting("@destination"));

				Log.Info("Starting Load Balancer on " + System.Environment.MachineName + ":" + listenPort + " (Destination Port: " + destPort + ")");
				PortMapListener listener = new PortMapListener(listenPort, destPort, this.AppServer, Log);
				listener.Start();
				_PortListeners.Add(listener);
			}
		}

    public override void Unload() {
      foreach (object a in _PortListeners) {
        ((PortMapListener) a).Dispose();
      }
      // Clearing the list keeps a second Unload from disposing the same listeners again.
      _PortListeners.Clear();
      base.Unload();
    }


	}
}
