using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Seldenex.AppServer;

namespace Seldenex.AppServer.Admin.UI
{
	public class summary : System.Web.UI.Page
	{
		protected header Header1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;

		/// <summary>
		/// The DataBind argument is ignored; the grid is always bound.
		/// </summary>
		private void RefreshDisplay(bool DataBind)
		{
			// Clears any node chosen earlier in the session so this summary page starts without
			// one.
			this.Session["node"] = null;

			ApplicationServer server = Tools.GetApplicationServer();

			// Binding runs only on first load; later postbacks rebuild the grid from view state
			// instead of asking the server for the node list again.
			this.DataGrid1.DataSource = server.GetNodes();
			this.DataGrid1.DataBind();
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.IsPostBack)
				RefreshDisplay(true);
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

		protected System.Web.UI.WebControls.LinkButton ManageUsersLink;

		protected void ManageUsersLink_Click(object sender, System.EventArgs e)
		{
			this.Response.Redirect("users.aspx");
		}
	}
}
