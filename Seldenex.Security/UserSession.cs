/*
 * Binds a User to a new session: the constructor creates a GUID session ID and a GenericPrincipal
 * from the user's name and roles, then writes the ID into the creating thread's call context.
 * SecurityManager keeps sessions in its table, and the remoting sink uses Principal as the thread
 * principal.
 */
using System;
using System.Security.Principal;
using System.Runtime.Remoting.Messaging;

namespace Seldenex.Security
{
    public class UserSession
    {
        private String _SessionID;
        private User _u;
        private GenericIdentity _identity;
        private GenericPrincipal _principal;

        public UserSession(User u)
        {
            _u = u;
            InitSession();
        }

        public String SessionID
        {
            get
            {
                return _SessionID;
            }
        }

        public User User
        {
            get
            {
                return _u;
            }
        }

        public IPrincipal Principal
        {
            get
            {
                return _principal;
            }
        }

        public IIdentity Identity
        {
            get
            {
                return _identity;
            }
        }

        private void InitSession()
        {
            _SessionID = System.Guid.NewGuid().ToString();

            // GenericIdentity rejects a null name, so the user must have a Username.
            _identity = new GenericIdentity(this.User.Username);
            _principal = new GenericPrincipal(Identity,
                       this.User.Roles);

            LogicalCallContextData context = new LogicalCallContextData(SessionID);
            CallContext.SetData("Security.SessionID", context);
        }
    }
}
