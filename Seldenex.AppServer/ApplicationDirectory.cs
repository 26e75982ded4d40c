namespace Seldenex.AppServer {

	using System;
	using System.IO;
	using System.Collections;

	/// <summary>
	/// The ApplicationDirectory class extends the System.IO.DirectoryInfo class
	/// by extending the instance methods of the class: such that GetDirectories()
	/// and GetFiles() are redefined to return ApplicationDirectory and ApplicationFile
	/// objects respectively
	/// </summary>
	public class ApplicationDirectory : MarshalByRefObject {

		// Internal variables
		private DirectoryInfo dir;

		/// <summary>
		/// Internal constructor
		/// </summary>
		internal ApplicationDirectory(DirectoryInfo dir) {
			this.dir = dir;
		}

		/// <summary>
		/// Override the DirectoryInfo FullName property
		/// </summary>
		public string FullName {
			get {
				return dir.FullName;
			}
		}

		/// <summary>
		/// Override the DirectoryInfo Name property
		/// </summary>
		public string Name {
			get {
				return dir.Name;
			}
		}

		/// <summary>
		/// Override the GetDirectories method to return ApplicationDirectory objects
		/// </summary>
		public ApplicationDirectory[] GetDirectories() {
			ArrayList dirs = new ArrayList();
			foreach(DirectoryInfo d in dir.GetDirectories()) {
				dirs.Add(new ApplicationDirectory(d));
			}

			return (ApplicationDirectory[])(dirs.ToArray(typeof(ApplicationDirectory)));

		}

		/// <summary>
		/// Override the GetFiles method to return ApplicationFile objects
		/// </summary>
		public ApplicationFile[] GetFiles() {
			ArrayList files = new ArrayList();
			foreach(FileInfo f in dir.GetFiles()) {
				files.Add(new ApplicationFile(f));
			}

			return (ApplicationFile[])(files.ToArray(typeof(ApplicationFile)));
		}
	}
}
