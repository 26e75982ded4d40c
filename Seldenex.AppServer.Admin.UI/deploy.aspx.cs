/*
 * Handles the deploy page's two buttons. Upload reads the posted package into memory, passes it
 * with its file name to the application server for deployment, and switches from the upload panel
 * to a result panel that shows the new application's name and type. Any exception is shown in the
 * error panel instead. Cancel returns to default.aspx.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Seldenex.AppServer.Admin.UI
{
	/// <summary>
	/// Summary description for deploy.
	/// </summary>
	public class deploy : System.Web.UI.Page, IRequiresSessionState
	{
		protected ASP.header_ascx Header1 = null;
		protected System.Web.UI.WebControls.Label ErrorLabel;
		protected System.Web.UI.WebControls.Panel ErrorPanel;
		protected System.Web.UI.HtmlControls.HtmlInputFile FileBox;
		protected System.Web.UI.WebControls.Button UploadButton;
		protected System.Web.UI.WebControls.Button CancelButton;
		protected System.Web.UI.WebControls.Panel UploadPanel;
		protected System.Web.UI.WebControls.Label AppNameLabel;
		protected System.Web.UI.WebControls.Label AppTypeLabel;
		protected System.Web.UI.WebControls.Panel DeployPanel;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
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

		/// <summary>
		/// Redirects without touching the posted file.
		/// </summary>
		protected void CancelButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("default.aspx");
		}

		protected void UploadButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				ApplicationServer srv = Tools.GetApplicationServer();
				BinaryReader reader = new BinaryReader(FileBox.PostedFile.InputStream);
				// A stream longer than Int32.MaxValue bytes makes Convert.ToInt32 throw
				// OverflowException, which the catch shows like any other failure.
				byte[] data = reader.ReadBytes(Convert.ToInt32(FileBox.PostedFile.InputStream.Length));
				ApplicationBase appBase = srv.DeployNewApplication(data, FileBox.PostedFile.FileName);
				// The panels change only after DeployNewApplication returns, so a failure leaves
				// the upload form in place for another try.
				UploadPanel.Visible = false;
				DeployPanel.Visible = true;
				AppNameLabel.Text = appBase.Name;
				AppTypeLabel.Text = appBase.Type;
				ErrorPanel.Visible = false;
			}
			catch (Exception exception)
			{
				// Shows only the exception message. The panels stay as they were, and the previous
				// error text is replaced.
				ErrorPanel.Visible = true;
				ErrorLabel.Text = exception.Message;
			}
		}
	}
}
