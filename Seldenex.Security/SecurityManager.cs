/*
 * Loads the configured user store and manages login sessions. Authenticate checks the credentials
 * with the store, records a UserSession in a process-wide table keyed by session ID, puts the ID
 * in the call context and sets the thread principal. The remoting sink later looks the ID up
 * through GetUserSession. User edits reach the store only when it also implements
 * IEditableUserStorageProvider, and each edit is logged under the current user's name.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Security.Principal;
using System.Collections;
using System.Xml.Serialization;
using System.Configuration;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using Seldenex.Configuration;

namespace Seldenex.Security
{
    public class SecurityManager: MarshalByRefObject
    {
        private ILog log;
        private IUserStorageProvider _SecurityStorage;

        /// <summary>
        /// Static and synchronized, so every SecurityManager instance and all remoting sink threads
        /// share one session table.
        /// </summary>
        private static Hashtable SessionList = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Get User Session
        /// </summary>
        internal static UserSession GetUserSession(string SessionID)
        {
            return (UserSession)SessionList[SessionID];
        }
        
        public bool IsLoggedIn
        {
            get
            {
               IPrincipal p = System.Threading.Thread.CurrentPrincipal;
               if (p == null)
                   return false;

               // GenericIdentity counts any non-empty name as authenticated.
               return p.Identity.IsAuthenticated;
            }
        }
        private ISecurityManagerConfiguration config;
        
        
        public User GetUser(string Username)
        {
            return _SecurityStorage.GetUser(Username);
        }

        public void SaveUser(User user)
        {
            if (!IsReadOnly)
            {
                // CurrentUser throws when no one is logged in, and this runs before the store is
                // touched, so an anonymous save changes nothing.
                log.Info(string.Format("User '{0}' modified by '{1}'", user.Username, CurrentUser.Username));
                ((IEditableUserStorageProvider)_SecurityStorage).SaveUser(user);
            }
            else
            {
                throw new InvalidOperationException("User storage provider is readonly");
            }
        }

        private ILog Log;

        public SecurityManager(ILog Log, ISecurityManagerConfiguration SecurityConfig)
        {
            config = SecurityConfig;
            log = Log;
            log.Info("Loading security storage provider: " + config.SecurityStorageClass);
            // Type.GetType searches only the calling assembly and mscorlib unless the name is
            // assembly-qualified.
            Type SecurityStorageType = Type.GetType(config.SecurityStorageClass);
            if (SecurityStorageType == null)
                throw new ConfigurationException("Unable to load security storage provider: " + config.SecurityStorageClass);
            // The store needs a public parameterless constructor; Configure runs before any other
            // use of it.
            _SecurityStorage = (IUserStorageProvider)Activator.CreateInstance(SecurityStorageType);
            _SecurityStorage.Configure(config.SecurityConfig);

            // With a null object and context, the property is registered for the whole application
            // domain, so every remoting call in or out passes through its sink.
            Context.RegisterDynamicProperty(new SecurityDynamicProperty(), null, null);

        }

        public string CurrentSessionID
        {
            get
            {
                // Reads the calling thread's call context, which Authenticate fills or, for remote
                // calls, the client sink fills.
                LogicalCallContextData data = (LogicalCallContextData) CallContext.GetData("Security.SessionID");
                if (data == null)
                    return null;
                return data.SessionID;
            }
        }

        public User CurrentUser
        {
            get
            {
                if (System.Threading.Thread.CurrentPrincipal == null || System.Threading.Thread.CurrentPrincipal.Identity == null || !System.Threading.Thread.CurrentPrincipal.Identity.IsAuthenticated)
                    throw new InvalidOperationException("Not logged in");
                // Can return null when the principal's name is no longer in the store.
                return GetUser(System.Threading.Thread.CurrentPrincipal.Identity.Name);

            }
        }

        public void DeleteUser(User user)
        {
            if (!IsReadOnly)
            {
                // Same order as SaveUser: the not-logged-in check runs before the delete.
                log.Info(string.Format("User '{0}' deleted by '{1}'", user.Username, CurrentUser.Username));
                ((IEditableUserStorageProvider)_SecurityStorage).DeleteUser(user);
            }
            else
            {
                throw new InvalidOperationException("User storage provider is readonly");
            }
        }

        public User[] GetUserList()
        {
            return _SecurityStorage.GetUserList();
        }

        public virtual string Authenticate(string Username, string Password)
        {
            try
            {
                if (_SecurityStorage.AuthenticateUser(Username, Password))
                {
                    log.Info("Authenticated user: " + Username);
                    User user = GetUser(Username);
                    UserSession Session = new UserSession(user);
                    SessionList.Add(Session.SessionID, Session);
                    // Ties this thread's call context and principal to the new session, so later
                    // calls on this thread act as the new user.
                    CallContext.SetData("Security.SessionID", new LogicalCallContextData(Session.SessionID));
                    System.Threading.Thread.CurrentPrincipal = Session.Principal;
                    return Session.SessionID;
                }
                else
                {
                    log.Warn("Authentication failed for user: " + Username);
                    return null;
                }
            }
            catch (Exception ex)
            {
                log.Error("Authentication error", ex);
                return null;
            }
       }

        
        
        public bool IsReadOnly
        {
            get
            {
                // Read-only means the store does not implement the editing interface.
                return (_SecurityStorage as IEditableUserStorageProvider)==null;
            }
        }

        public virtual void Signoff()
        {
            // Throws when no one is logged in. The session entry is removed, but the thread
            // principal is left as it is.
            log.Info(string.Format("User '{0}' logged off", CurrentUser.Username));
            // A later web request may carry the forms ticket without the session in its call context
            if (CurrentSessionID != null)
                SessionList.Remove(CurrentSessionID);
        }
    }
}
