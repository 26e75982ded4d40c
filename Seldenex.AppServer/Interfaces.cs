/*
 * Declares contracts for event callbacks, loaded assembly names, remote object lookup, and web
 * applications with their port, virtual directories and web services.
 */
using System.Web;

namespace Seldenex.AppServer
{
	public delegate void CommonEventHandlerDelegate( string EventType, object[] args );

	public interface IApplicationAssembly
	{
		string FullName { get; }
	}

	public interface IRemotingApplication
	{
		object GetObject( string TypeName );
	}

	public interface IVirtualDirectory
	{
		string vPath { get; }
		string Path { get; }
		ProcessInfo GetProcessInfo();
	}

	public interface IWebApplication
	{
		int Port { get; }
		IVirtualDirectory[] VirtualDirectories { get; }
		string[] GetWebServices();
		IApplicationAssembly[] GetLoadedAssemblies();
	}
}
