using System;
using System.Reflection;
using Seldenex.Security;

namespace Seldenex.AppServer
{
	[Serializable]
	public class ApplicationAssembly : IApplicationAssembly
	{
        private string _FullName;
		/// <summary>
		/// The major version assembly full name: name, version=x.x.0.0, public key token.
		/// </summary>
		public string FullName
		{ get { return _FullName; } }

        public ApplicationAssembly(Assembly a)
        {
            _FullName = a.FullName;
        }

    }
}
