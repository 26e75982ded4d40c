/*
 * Serializable user record held by the user stores: name, contact details, an active flag, roles,
 * extra named properties and a PasswordContainer. XmlSerializer builds it through the
 * parameterless constructor, so any member missing from the file keeps its default value, and
 * Active defaults to true.
 */
using System;

namespace Seldenex.Security
{
    [Serializable]
    public class User
    {
        private string _Username;
        private string _FullName;
        private string _EmailAddress;
        private bool _Active;
        /// <summary>
        /// Passed unchanged as the roles of the session's GenericPrincipal.
        /// </summary>
        private string[] _Roles;
        private UserProperty[] _Properties;
        private PasswordContainer _PasswordStorage;

        public User() { _Active = true; }

        public string[] Roles
        {
            get
            {
                return _Roles;
            }
            set
            {
                _Roles = value;
            }
        }

        public UserProperty[] Properties
        {
            get
            {
                return _Properties;
            }
            set
            {
                _Properties = value;
            }
        }
 
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        public string FullName
        {
            get { return _FullName; }
            set { _FullName = value; }
        }

        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = value; }
        }

        public bool Active
        {
            get { return _Active; }
            set { _Active = value; }
        }

        public PasswordContainer Password
        {
            get { return _PasswordStorage; }
            set { _PasswordStorage = value; }
        }

        /// <summary>
        /// Ordinal, case-sensitive match; null roles mean the user has no role.
        /// </summary>
        public bool IsInRole(string Role)
        {
            if (Roles != null)
            {
                foreach (string s in Roles)
                {
                    if (Role == s)
                        return true;
                }
            }
            return false;
        }
    }
}
