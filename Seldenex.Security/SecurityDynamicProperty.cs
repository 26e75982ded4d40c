/*
 * Carries login sessions across remoting calls. On the client side, the sink remembers the session
 * ID that an Authenticate call returns for each host and adds it to the call context of later
 * calls to that host. On the server side, it maps the session ID in the incoming call context to
 * that session's principal and makes it the thread principal, or clears the principal when there
 * is none. Errors go to the console instead of being thrown.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using log4net;

namespace Seldenex.Security
{
    public class SecurityDynamicProperty: IDynamicProperty, IContributeDynamicSink
    {
        public SecurityDynamicProperty()
        {

        }
        
        public string Name
        {
            get
            {
                return "SecurityServerDynamicProperty";
            }
        }

        public IDynamicMessageSink GetDynamicSink()
        {
            return new SecurityDynamicMessageSink();
        }
    }

    public class SecurityDynamicMessageSink: IDynamicMessageSink
    {
        /// <summary>
        /// Maps a lowercased host name to a session ID; ProcessMessageFinish fills it and
        /// ProcessMessageStart reads it. Each sink instance has its own table.
        /// </summary>
        System.Collections.Hashtable table = new System.Collections.Hashtable();
        public SecurityDynamicMessageSink()
        {
        }

        public void ProcessMessageStart(IMessage reqMsg, bool bClientSide, bool bAsync)
        {
            try {
                // Get the call context
                LogicalCallContext callContext = (LogicalCallContext)  reqMsg.Properties["__CallContext"];

		if (bClientSide) {
		    // A missing property is reported here, then ToString below throws and the catch logs
		    // the error.
		    if (reqMsg.Properties["__Uri"] == null) Console.WriteLine("reqMsg.Properties['__Uri']==null");
		    if (reqMsg.Properties["__MethodName"] == null) Console.WriteLine("reqMsg.Properties['__MethodName']==null");
		    
		    string URI = reqMsg.Properties["__Uri"].ToString();
		    string MethodName = reqMsg.Properties["__MethodName"].ToString();
		    
		    string host = GetHostFromUri(URI);
		    
		    if (table[host]!=null) {
			callContext.SetData("Security.SessionID", new LogicalCallContextData(table[host] as string));
		    }
		} else {
		    if (callContext != null)  {
			LogicalCallContextData contextValue = callContext.GetData("Security.SessionID") as LogicalCallContextData;
			if (contextValue != null) {
			    UserSession session = SecurityManager.GetUserSession(contextValue.SessionID);
			    // A session ID that is not in SessionList, for instance after Signoff, leaves the
			    // call without a principal.
			    if (session != null)
				System.Threading.Thread.CurrentPrincipal = session.Principal;
			    else
				System.Threading.Thread.CurrentPrincipal = null;
			} else {
			    // Remove the current user if we do not have a session
			    System.Threading.Thread.CurrentPrincipal = null;
			}
		    } else
			System.Threading.Thread.CurrentPrincipal = null;
		}
	    } catch(Exception e) {
		// The call runs as nobody rather than as the thread's previous caller
		if (!bClientSide)
		    System.Threading.Thread.CurrentPrincipal = null;
		Console.WriteLine("Error in ProcessMessageStart: " + e.Message);
		Console.WriteLine(e.StackTrace);
		Console.WriteLine("reqMsg.Properties:");
		foreach (string key in reqMsg.Properties.Keys) {
		    Console.WriteLine(" Key="+key);
		}
	    }
	}

	private string GetHostFromUri(string Uri)
	{
	    string res;
	    if (Uri.IndexOf(":")>0) {
		res = Uri.Split(new Char[] { '/'} )[2].Split(new Char[] { ':'} )[0];
	    } else {
		res = "localhost";
	    }
	    return res.ToLower();
	}

        
        
        public void ProcessMessageFinish(IMessage replyMsg, bool bClientSide, bool bAsync)
        {
	    
	    if (bClientSide) {
		if (replyMsg is MethodResponse) {
		    try {
			string URI = replyMsg.Properties["__Uri"] as string;
			string MethodName = replyMsg.Properties["__MethodName"] as string;

			LogicalCallContext callContext = (LogicalCallContext) 
			    replyMsg.Properties["__CallContext"];
			LogicalCallContextData contextValue = callContext.GetData("Security.SessionID") as LogicalCallContextData;
			// The host comes from an "Original.Uri" entry in the call context, not from the
			// reply's own URI.
			LogicalCallContextData oriUri = callContext.GetData("Original.Uri") as LogicalCallContextData;
			
			if (MethodName == "Authenticate") {
			    string host = GetHostFromUri(oriUri.SessionID);
			    
			    // A failed login returns null, and storing it stops a session ID from being sent
			    // to that host.
			    table[host] = (replyMsg as MethodResponse).ReturnValue;
			}
		    } catch (Exception) {
		    }
		}
	    }
            
        }    
        
    }
}
