/*
 * Holds one string in the logical call context; because it is ILogicalThreadAffinative and
 * serializable, it travels with remoting calls. It carries session IDs and, on the client side, an
 * original URI.
 */
using System;
using System.Runtime.Remoting.Messaging;

namespace Seldenex.Security
{	
    [Serializable]
    public class LogicalCallContextData: ILogicalThreadAffinative
    {
        private string _SessionID;

        public string SessionID
        {
            set { _SessionID = value;}
            get { return _SessionID; }
        }

        public LogicalCallContextData()
        {
        }

        public LogicalCallContextData(string SessionID)
        {
            this._SessionID = SessionID;
        }
    }		
}
