using System;
using System.Security;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Policy;
using System.Security.Principal;

using Seldenex.Configuration;
using Seldenex.AppServer;

namespace Seldenex.AppServer.Configuration
{
	/// <summary>
	/// Holds the assembly and type names needed to create one kind of hosted application.
	/// </summary>
	public class ApplicationType
	{
		private string _ApplicationTypeName;
		private string _AssemblyName;
		private string _TypeName;

		public string ApplicationTypeName
		{
			get { return _ApplicationTypeName; }
		}
		public string AssemblyName
		{
			get { return _AssemblyName; }
		}
		public string TypeName
		{
			get { return _TypeName; }
		}
		/// <summary>
		/// Constructor for the ApplicationType class, which stores the information needed to create applications hosted in the appserver
		/// </summary>
		/// <param name="ApplicationTypeName">The name of the application type</param>
		/// <param name="AssemblyName">The assembly that contains the type</param>
		/// <param name="TypeName">The assembly type to load</param>
		public ApplicationType(string ApplicationTypeName, string AssemblyName, string TypeName)
		{
			_ApplicationTypeName = ApplicationTypeName;
			_AssemblyName = AssemblyName;
			_TypeName = TypeName;
		}

		/// <summary>
		/// Creates a new instance on every call through the type's public parameterless
		/// constructor. The cast throws InvalidCastException if that type is not an
		/// ApplicationBase.
		/// </summary>
		public ApplicationBase ApplicationFactory()
		{
			ObjectHandle unknownObject = Activator.CreateInstance(AssemblyName, TypeName);
			return (ApplicationBase)unknownObject.Unwrap();
		}
	}
}
