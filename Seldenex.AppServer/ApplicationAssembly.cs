using System;
using System.Collections;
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

		/// <summary>
		/// The assemblies loaded in the calling domain.
		/// </summary>
		public static IApplicationAssembly[] FromCurrentDomain()
		{
			ArrayList assemblies = new ArrayList();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				assemblies.Add(new ApplicationAssembly(a));
			return (IApplicationAssembly[])assemblies.ToArray(typeof(IApplicationAssembly));
		}

    }
}
