using System;
using System.Configuration;
using System.Web;

namespace Seldenex.AppServer.Admin.UI
{
	public class Tools
	{
        public static ApplicationServer GetApplicationServer()
        {
            string ServerName;
            string InstanceName;

            // is this for the current application server, or the default instance?
            HttpContext ctx = HttpContext.Current;
            int AdminPort;
            if (ctx.Request["node"] == null)
            {
                // use the current app server
                Session.GetCurrentInstance(out ServerName, out InstanceName);
                if (ServerName == null)
                {
                    // if this is null, get the default app server instead
                    GetDefaultInstanceName(out ServerName, out InstanceName, out AdminPort);
                }
            }
            else
            {
                // use the node and instance as specified
                ServerName = ctx.Request["node"];
                InstanceName = ctx.Request["instance"];
            }

            // check if we're connected
            ApplicationServer server = Session.GetInstance(ServerName, InstanceName);
            if (server == null)
            {
                // no; so try and connect if e.g. we've just clicked "manage this server" in the web cluster UI
                // first, do we know of this server at all?
                string username, password;
                Session.GetUser(out username, out password);
                if (username != null)
                {
                    ApplicationServer defaultServer = Session.GetDefaultInstance();
                    Seldenex.AppServer.Clustering.NodeInfo[] nodes = defaultServer.GetNodes();
                    foreach (Seldenex.AppServer.Clustering.NodeInfo node in nodes)
                    {
                        if (node.MachineName.ToLower() == ServerName.ToLower() && node.InstanceName.ToLower() == InstanceName.ToLower())
                        {
                            Login(ServerName, InstanceName, node.AdminPort, username, password, false);
                            server = Session.GetInstance(ServerName, InstanceName);
                            InstanceName = node.InstanceName;
                        }
                    }
                    if (server == null)
                    {
                        // if it's still null, then we can't locate the server requested
                        throw new InvalidOperationException("Unable to access application server: " + ServerName);
                    }
                }
                else
                {
                    // not logged on, so show the login page and let the client authenticate first - the login page will redirect
                    // back here later, or whereever we were trying to access instead
                    System.Web.HttpContext.Current.Response.Redirect("login.aspx");
                }
            }

            System.Runtime.Remoting.Messaging.CallContext.SetData("Security.SessionID", new Seldenex.Security.LogicalCallContextData(Session.GetSessionID(ServerName, InstanceName)));
            return server;
        }

        private static void GetDefaultInstanceName(out string ServerName, out string InstanceName, out int AdminPort)
        {
            object oDefaultPort = AppDomain.CurrentDomain.GetData("AppServer.AdminPort");
            object oInstance = AppDomain.CurrentDomain.GetData("AppServer.InstanceName");
            if (oDefaultPort != null)
            {
                // we were hosted by an application server; use the values from AppServer configuration
                AdminPort = (int)oDefaultPort;
                InstanceName = (string)oInstance;
            }
            else
            {
                // we weren't hosted by an application server - use values from web.config (these are set in the image
                // at build time)
                InstanceName = ConfigurationSettings.AppSettings["Admin.InstanceName"];
                string port = ConfigurationSettings.AppSettings["Admin.Port"];
                if (port == null) throw new ConfigurationException("Missing Admin.Port AppSetting in web.config.  This must be specified if admin app is running outside of application server");
                AdminPort = int.Parse(port);
            }
            ServerName = System.Environment.MachineName;
        }

        public static bool Login(string username, string password)
        {
            string ServerName;
            string InstanceName;
            int port;
            GetDefaultInstanceName(out ServerName, out InstanceName, out port);
            return Login(ServerName, InstanceName, port, username, password, true);
        }

        public static bool Login(string ServerName, string InstanceName, int portNo, string username, string password, bool DefaultInstance)
        {
            HttpContext ctx = HttpContext.Current;
            
            ApplicationServer server = ApplicationServer.GetApplicationServer(ServerName, portNo);
            string SessionID = server.SecurityManager.Authenticate(username, password);
            
            Session.Store(server, ServerName, InstanceName, SessionID, username, password, DefaultInstance);

            return (SessionID != null);
        }

        public static string LookupMimeType(System.IO.FileInfo f)
        {
            string ext = f.Extension.ToLower().Replace(".", "");
            Seldenex.Configuration.ConfigEntry cfg = (Seldenex.Configuration.ConfigEntry)System.Configuration.ConfigurationSettings.GetConfig("Seldenex.AppServer.Admin.UI");
            string type = ext.IndexOf('\'') < 0 ? cfg.ReadSetting("mimeTypes/type[@ext='" + ext + "']/@type", null) : null;
            if (type == null) type = cfg.ReadSetting("mimeTypes/type[@ext='*']/@type");
            return type;
        }
	}
}
