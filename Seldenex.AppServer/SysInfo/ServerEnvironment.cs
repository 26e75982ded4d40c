namespace Seldenex.AppServer.SysInfo {
	using System;

	/// <summary>
	/// Exposes runtime environment information about the hosting machine
	/// and process.
	/// </summary>
	public class ServerEnvironment : MarshalByRefObject {
		
		public ServerEnvironment() { }

		/// <summary>
		/// Environment.TickCount is a 32-bit millisecond count that goes negative after about 24.9
		/// days; widening to long keeps that.
		/// </summary>
		public long TickCount { get { return Environment.TickCount; } }
		public PlatformID Platform { get { return Environment.OSVersion.Platform; } }
		public string MachineName { get { return Environment.MachineName; } }
		public Version OSVersion { get { return Environment.OSVersion.Version; } }
		public Version CLRVersion { get { return Environment.Version; } }

	}
}
