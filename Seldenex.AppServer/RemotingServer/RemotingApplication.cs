using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace Seldenex.AppServer.RemotingServer
{
	/// <summary>
	/// Hosts the remoting objects of its folder in an application domain of its own, based on
	/// that folder.
	/// </summary>
	public class RemotingApplication : ApplicationBase, IRemotingApplication
	{
		private AppDomain _Domain;
		private RemotingHost _Host;

		public RemotingApplication()
		{
		}

		public override void Load()
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = BaseDirectory;
			_Host = (RemotingHost)OutsideCallContext(() =>
			{
				_Domain = AppDomain.CreateDomain(Name, null, setup);
				return _Domain.CreateInstanceFromAndUnwrap(typeof(RemotingHost).Assembly.Location, typeof(RemotingHost).FullName);
			});
			base.Load();
		}

		public override void Unload()
		{
			base.Unload();
			if (_Domain != null)
				AppDomain.Unload(_Domain);
			_Domain = null;
			_Host = null;
		}

		/// <summary>
		/// The one live object of the type named ("Namespace.Type, Assembly").
		/// </summary>
		public object GetObject(string TypeName)
		{
			if (_Host == null)
				throw new InvalidOperationException("Application is not loaded: " + Name);
			// Mono's cross-domain return of a proxy keeps only the cross-domain channel data, so
			// the host hands back the object's reference, with its tcp channel, as data.
			object o = OutsideCallContext(() => _Host.GetObject(TypeName));
			return o is ObjRef ? RemotingServices.Unmarshal((ObjRef)o) : o;
		}

		public override IApplicationAssembly[] GetLoadedAssemblies()
		{
			return (IApplicationAssembly[])OutsideCallContext(() => _Host.GetLoadedAssemblies());
		}
	}

	/// <summary>
	/// Lives in the application's domain, which gets a TCP channel of its own so that remote
	/// callers reach the objects created there.
	/// </summary>
	public class RemotingHost : MarshalByRefObject
	{
		private Hashtable _Objects = new Hashtable();

		public RemotingHost()
		{
			IDictionary channelProperties = new Hashtable();
			channelProperties["port"] = 0;
			channelProperties["useIpAddress"] = false;
			ChannelServices.RegisterChannel(new TcpChannel(channelProperties, null, null), false);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public object GetObject(string TypeName)
		{
			lock (_Objects)
			{
				if (!_Objects.Contains(TypeName))
					_Objects[TypeName] = Activator.CreateInstance(Type.GetType(TypeName, true));
				return RemotingServices.Marshal((MarshalByRefObject)_Objects[TypeName]);
			}
		}

		public IApplicationAssembly[] GetLoadedAssemblies()
		{
			return ApplicationAssembly.FromCurrentDomain();
		}
	}
}
