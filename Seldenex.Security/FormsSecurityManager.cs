/*
 * Adds ASP.NET forms authentication to SecurityManager: a successful login also issues an
 * encrypted forms ticket cookie, and sign-off clears the forms login as well.
 */
using System;
using System.Web;
using System.Web.Security;

using log4net;

namespace Seldenex.Security
{
	public class FormsSecurityManager: SecurityManager
	{
		public FormsSecurityManager(ILog Log, ISecurityManagerConfiguration InstanceConfig): base(Log, InstanceConfig)
		{
		}
	    
		public override string Authenticate(string Username, string Password)
		{
			string result = base.Authenticate(Username, Password);
			if (result != null) {
		    		// Authenticate
		    		int timeout = HttpContext.Current.Session.Timeout - 1;
		    		HttpContext context = HttpContext.Current;
		    		FormsAuthenticationTicket Ticket = new FormsAuthenticationTicket(1, Username, DateTime.Now, DateTime.Now.AddMinutes(timeout), false, null);
		    		string ticket = FormsAuthentication.Encrypt(Ticket);
		    		HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, ticket);
		    		context.Response.Cookies.Add(cookie);
			}
			return result;
		}
    
		public override void Signoff()
		{
		    base.Signoff();
		    FormsAuthentication.SignOut();	
		}
	}
}
