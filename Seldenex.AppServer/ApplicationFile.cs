namespace Seldenex.AppServer {

	using System;
	using System.IO;

	/// <summary>
	/// Overload properties of the FileInfo class to expose
	/// remotely.
	/// </summary>
	public class ApplicationFile : MarshalByRefObject {

		// Internal variables
		private FileInfo file;

		/// <summary>
		/// Only this assembly can create instances. Remote callers get a proxy, so every property
		/// read below runs on the server against the wrapped FileInfo.
		/// </summary>
		internal ApplicationFile(FileInfo file) {
			this.file = file;
		}

		/// <summary>
		/// Override the FileInfo FullName property
		/// </summary>
		public string FullName {
			get {
				return file.FullName;
			}
		}

		/// <summary>
		/// Override the FileInfo Name property
		/// </summary>
		public string Name {
			get {
				return file.Name;
			}
		}

		/// <summary>
		/// Override the FileInfo LastWriteTime property
		/// </summary>
		public DateTime LastWriteTime {
			get {
				return file.LastWriteTime;
			}
		}

		/// <summary>
		/// Override the FileInfo Length property
		/// </summary>
		public long Length {
			get {
				// FileInfo throws if the file no longer exists when Length is first read.
				return file.Length;
			}
		}
	}
}
