/*
 * Shows and edits one security user. Page_Load picks a blank User when the query string begins
 * with "new", and otherwise loads the user named by the username parameter. The edit state
 * survives postbacks in ViewState["EditMode"] as "new" or "edit". DetermineEditMode turns that key
 * into flags, and SetEditMode uses the flags to switch each label or text box pair and to fill the
 * role lists. Save copies the form fields and the selected roles back onto the user, then calls
 * SaveUser.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Seldenex.Security;

namespace Seldenex.AppServer.Admin.UI
{
	public class user : System.Web.UI.Page, IRequiresSessionState
	{
		protected header Header1;
		protected System.Web.UI.WebControls.Image AppImage;
		protected System.Web.UI.WebControls.Label UserLabel;
		protected System.Web.UI.WebControls.ImageButton EditButton;
		protected System.Web.UI.WebControls.ImageButton DeleteButton;
		protected System.Web.UI.WebControls.ImageButton SaveButton;
		protected System.Web.UI.WebControls.ImageButton CancelButton;
		protected System.Web.UI.WebControls.Label DeleteExplainLabel;
		protected System.Web.UI.WebControls.Label ReadonlyExplainLabel;
		protected System.Web.UI.WebControls.TextBox UsernameBox;
		protected System.Web.UI.WebControls.Panel UsernamePanel;
		protected System.Web.UI.WebControls.Label FullNameLabel;
		protected System.Web.UI.WebControls.TextBox FullNameBox;
		protected System.Web.UI.WebControls.Label EmailLabel;
		protected System.Web.UI.WebControls.TextBox EmailBox;
		protected System.Web.UI.WebControls.Label ActiveLabel;
		protected System.Web.UI.WebControls.CheckBox ActiveCheck;
		protected System.Web.UI.WebControls.DataGrid dgRoles;
		protected System.Web.UI.WebControls.DataGrid dgProperties;
		protected System.Web.UI.WebControls.Panel ViewRolePanel;
		protected System.Web.UI.WebControls.ListBox AvailableRoles;
		protected System.Web.UI.WebControls.ImageButton SelectButton;
		protected System.Web.UI.WebControls.ImageButton DeselectButton;
		protected System.Web.UI.WebControls.ListBox SelectedRoles;
		protected System.Web.UI.HtmlControls.HtmlTable RoleTable;

		/// <summary>
		/// Rebuilt on every request in Page_Load, so the click handlers work on a freshly loaded or
		/// freshly created user.
		/// </summary>
		private User u;
		private ApplicationServer server;
		/// <summary>
		/// Both flags come from ViewState through DetermineEditMode. When the key is absent the
		/// page is in view mode.
		/// </summary>
		private bool EditMode;
		private bool IsNew;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The browser's confirm dialog returns false on cancel, which stops the postback.
			this.DeleteButton.Attributes.Add("onclick", "return confirm('Are you sure?')");

			server = Tools.GetApplicationServer();
			// This runs before the "new" branch below writes ViewState. On a first "new" request
			// the flags stay false until SetEditMode reads them again.
			this.DetermineEditMode();

			string username;

			// Only a prefix is tested, so any query string beginning with "new" counts. Each such
			// request marks the page as new again.
			if (this.Request.QueryString.ToString().StartsWith("new")) 
			{
				username = "New User";
				u = new Seldenex.Security.User();

				this.ViewState["EditMode"] = "new";
			}
			else 
			{
				username = this.Request["username"];
				u = server.SecurityManager.GetUser(username);
			}

			// Binding happens only on the first request. Postbacks keep control state from view
			// state, and the handlers call SetEditMode themselves.
			if (!this.IsPostBack) 
			{
				this.dgRoles.DataSource = u.Roles;
				this.dgProperties.DataSource = u.Properties;

				this.SetEditMode();

				this.DataBind();
			}

			// Runs after SetEditMode on every request. ANDing with the current visibility hides
			// Edit and Delete whenever the security store is read-only, whatever the mode. Delete
			// is also hidden on the signed-in user's own record.
			this.EditButton.Visible 
				= this.EditButton.Visible 
				&& !server.SecurityManager.IsReadOnly;
			this.DeleteButton.Visible 
				= this.DeleteButton.Visible 
				&& u.Username != this.Context.User.Identity.Name
				&& !server.SecurityManager.IsReadOnly;

			this.ReadonlyExplainLabel.Visible 
				= server.SecurityManager.IsReadOnly;
			// The label shows only when the page is viewing the signed-in user's own record and
			// editing is allowed.
			this.DeleteExplainLabel.Visible = u.Username == this.Context.User.Identity.Name 
				&& this.EditButton.Visible;
		}


		private void DetermineEditMode() 
		{
			if (this.ViewState["EditMode"] != null) 
			{
				this.EditMode = true;
				this.IsNew = (string)this.ViewState["EditMode"] == "new";
			}
			else 
			{
				this.EditMode = false;
				this.IsNew = false;
			}
		}


		private void SetEditMode() 
		{
			// Reads the flags again because ViewState may have changed since Page_Load, through
			// the new branch or the Edit, Cancel and Save handlers.
			this.DetermineEditMode();

			this.FullNameBox.Visible = this.EditMode;
			this.FullNameLabel.Visible = !this.EditMode;
			this.FullNameLabel.Text = u.FullName;
			this.FullNameBox.Text = u.FullName;

			this.EmailBox.Visible = this.EditMode;
			this.EmailLabel.Visible = !this.EditMode;
			this.EmailBox.Text = u.EmailAddress;
			this.EmailLabel.Text = u.EmailAddress;

			this.ActiveCheck.Visible = this.EditMode;
			this.ActiveLabel.Visible = !this.EditMode;
			this.ActiveLabel.Text = u.Active.ToString();
			this.ActiveCheck.Checked = u.Active;

			this.EditButton.Visible = !this.EditMode;
			this.DeleteButton.Visible = !this.EditMode;
			this.SaveButton.Visible = this.EditMode;
			this.CancelButton.Visible = this.EditMode;


			this.UsernameBox.Text = u.Username;
			this.UsernamePanel.Visible = this.IsNew;

			if (this.IsNew) 
				this.UserLabel.Text = "New User";
			else
				this.UserLabel.Text = u.Username;

			this.RoleTable.Visible = this.EditMode;
			this.ViewRolePanel.Visible = !this.EditMode;

			// Both lists are rebuilt from scratch. For example, an application named Billing that
			// publishes Admin yields "Billing:Admin", which goes to SelectedRoles when u.IsInRole
			// returns true.
			if (this.EditMode) 
			{
				this.SelectedRoles.Items.Clear();
				this.AvailableRoles.Items.Clear();

				foreach (ApplicationBase app in server.Applications) 
				{
					string[] baseRoles = app.GetPublishedRoles();

					if (baseRoles != null) 
						foreach (string role in baseRoles) 
						{
							string roleName = app.Name + ":" + role;

							if (u.IsInRole(roleName))
								this.SelectedRoles.Items.Add(roleName);
							else
								this.AvailableRoles.Items.Add(roleName);
						}
				}
			}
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
			this.EditButton.Click += new System.Web.UI.ImageClickEventHandler(this.EditButton_Click);
			this.DeleteButton.Click += new System.Web.UI.ImageClickEventHandler(this.DeleteButton_Click);
			this.SaveButton.Click += new System.Web.UI.ImageClickEventHandler(this.SaveButton_Click);
			this.CancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.CancelButton_Click);
			this.SelectButton.Click += new System.Web.UI.ImageClickEventHandler(this.SelectButton_Click);
			this.DeselectButton.Click += new System.Web.UI.ImageClickEventHandler(this.DeselectButton_Click);

		}
		#endregion

		private void EditButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.ViewState["EditMode"] = "edit";
			this.SetEditMode();
		}

		private void CancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// A new user has no saved state to return to, so Cancel leaves the page.
			if (this.IsNew) 
			{
				this.Response.Redirect("users.aspx");
				return;
			}


			this.ViewState.Remove("EditMode");
			this.SetEditMode();
		}

		private void SaveButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// The username is only read from the box for new users. Existing usernames can't be
			// changed here.
			if (this.IsNew) 
				u.Username = this.UsernameBox.Text;

			u.FullName = this.FullNameBox.Text;
			u.EmailAddress = this.EmailBox.Text;
			u.Active = this.ActiveCheck.Checked;

			ArrayList list = new ArrayList();

			// The user's roles are replaced entirely by the contents of SelectedRoles. An empty
			// list saves an empty array.
			foreach (ListItem lItem in SelectedRoles.Items) 
				list.Add(lItem.Text);

			u.Roles = (string[])list.ToArray(typeof(string));

			server.SecurityManager.SaveUser(u);


			if (this.IsNew) 
			{
				// Redirects to the saved user's own URL, which drops the "new" query string. The
				// name is URL-encoded.
				this.Response.Redirect("user.aspx?username=" + this.Server.UrlEncode(u.Username));
				return;
			}


			// Returns to view mode. The roles grid is rebound by hand because Page_Load only binds
			// on the first request.
			this.ViewState.Remove("EditMode");
			this.SetEditMode();


			this.dgRoles.DataSource = u.Roles;
			this.dgRoles.DataBind();
		}

		private void DeleteButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			server.SecurityManager.DeleteUser(u);
			this.Response.Redirect("users.aspx");
		}

		private void SelectButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if (this.AvailableRoles.SelectedItem != null) 
			{
				// The moved item stays selected. Clearing the target list's selection first keeps
				// it from ending up with two selected items.
				this.SelectedRoles.SelectedIndex = -1;
				this.SelectedRoles.Items.Add(AvailableRoles.SelectedItem);
				this.AvailableRoles.Items.Remove(AvailableRoles.SelectedItem);
			}
		}

		private void DeselectButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if (this.SelectedRoles.SelectedItem != null) 
			{
				this.AvailableRoles.SelectedIndex = -1;
				this.AvailableRoles.Items.Add(this.SelectedRoles.SelectedItem);
				this.SelectedRoles.Items.Remove(this.SelectedRoles.SelectedItem);
			}
		}
	}
}
