using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Seldenex.AppServer.Admin.UI
{
	/// <summary>
	/// Summary description for users.
	/// </summary>
	public class users : System.Web.UI.Page, IRequiresSessionState
	{
		/// <summary>
		/// Assigned by the generated page class when it builds the header control; null until then.
		/// </summary>
		protected ASP.header_ascx Header1 = null;
		protected System.Web.UI.WebControls.DataGrid dgUserList;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The user list is fetched and bound on every request, postbacks included.
			ApplicationServer srv = Tools.GetApplicationServer();
			dgUserList.DataSource = srv.SecurityManager.GetUserList();
			// Binding the whole page also binds dgUserList, since it is a child of the page.
			this.DataBind();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
