/*
 * Keeps admin login state in the ASP.NET session. Each server/instance pair gets its own connected
 * ApplicationServer and security session ID under lower-cased keys. Alongside these it holds the
 * shared credentials, the default instance and the "current" node/instance. Getting an instance
 * also makes it the current one, which is the pair that Tools falls back to when a request names
 * no node.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace Seldenex.AppServer.Admin.UI
{
	public class Session
	{
        /// <summary>
        /// Stores the connection and session ID for one pair, saves the credentials, and makes that
        /// pair current. When DefaultInstance is true, the connection is also kept as the default.
        /// </summary>
        public static void Store(ApplicationServer server, string ServerName, string InstanceName, string SessionID, string username, string password, bool DefaultInstance)
        {
            string key = GetInstanceKey(ServerName, InstanceName);
            string key2 = GetSessionIDKey(ServerName, InstanceName);
            HttpContext ctx = HttpContext.Current;
            ctx.Session[key] = server;
            ctx.Session[key2] = SessionID;
            ctx.Session["username"] = username;
            ctx.Session["password"] = password;
            SetCurrentInstance(ServerName, InstanceName);
            if (DefaultInstance) ctx.Session["DefaultInstance"] = server;
        }

        public static void SetCurrentInstance(string ServerName, string InstanceName)
        {
            System.Web.HttpContext.Current.Session["node"] = ServerName;
            System.Web.HttpContext.Current.Session["instance"] = InstanceName;
        }

        private static string GetInstanceKey(string ServerName, string InstanceName)
        {
            // Lower-casing makes lookups case-insensitive, e.g. "Node1", "Main" gives
            // "node1.main.appserver".
            return (ServerName + "." + InstanceName + ".appserver").ToLower();
        }

        private static string GetSessionIDKey(string ServerName, string InstanceName)
        {
            return (ServerName + "." + InstanceName + ".SessionID").ToLower();
        }

        public static ApplicationServer GetInstance(string ServerName, string InstanceName)
        {
            string key = GetInstanceKey(ServerName, InstanceName);
            // Looking up a pair makes it the current one even when no connection is stored for it,
            // in which case null is returned.
            SetCurrentInstance(ServerName, InstanceName);
            return (ApplicationServer)System.Web.HttpContext.Current.Session[key];
        }

        public static ApplicationServer GetDefaultInstance()
        {
            return (ApplicationServer)System.Web.HttpContext.Current.Session["DefaultInstance"];
        }

        public static string GetSessionID(string ServerName, string InstanceName)
        {
            string key = GetSessionIDKey(ServerName, InstanceName);
            return (string)System.Web.HttpContext.Current.Session[key];
        }

        /// <summary>
        /// Both values are null until Store has run in this session.
        /// </summary>
        public static void GetUser(out string username, out string password)
        {
            username = (string)System.Web.HttpContext.Current.Session["username"];
            password = (string)System.Web.HttpContext.Current.Session["password"];
        }

        public static void GetCurrentInstance(out string ServerName, out string InstanceName)
        {
            ServerName = (string)System.Web.HttpContext.Current.Session["node"];
            InstanceName = (string)System.Web.HttpContext.Current.Session["instance"];
        }
    }
}
