namespace Seldenex.AppServer.Admin.UI {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for header.
	/// </summary>
	public class header : System.Web.UI.UserControl {	   
		private string pageType;

		/// <summary>
		/// Set declaratively from the page's tag, as node.aspx does with PageType="node". Null when
		/// a page leaves the attribute out.
		/// </summary>
		public string PageType {
			get {
				return pageType;
			}
			set {
				pageType = value;
			}
		}

		private string pageTitle;

		/// <summary>
		/// The title the header shows; the compiled pages set it.
		/// </summary>
		public string PageTitle {
			get {
				return pageTitle;
			}
			set {
				pageTitle = value;
			}
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so anything it wires up is in place before
		/// the Init event reaches handlers.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    

		}
	}
}
