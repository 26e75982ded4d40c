/*
 * Renders the admin page for one hosted application, chosen by the Name query value and looked up
 * in the shared application server. Page_Load resolves that application on every request, and on
 * first load it selects the starting tab. Every tab change goes through ResetCells, which restyles
 * the tab row and asks each View method to show or hide its own panel, so only the selected view
 * is bound. Unload, reload and delete buttons act on the resolved application directly.
 */
namespace Seldenex.AppServer.Admin.UI
{
	
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 
	using System.Data;
	using System.Xml;
	using System.Web.Profile;
	
	public class appadmin : Page, IRequiresSessionState
	{
		
		//tabs
		const int ViewDetailsIndex	= 0;
		const int ViewFilesIndex	= 1;
		const int ViewAssemblyIndex	= 2;
		const int ViewLogIndex		= 3;
		const int ViewSessionIndex	= 4;
		/// <summary>
		/// The last cell is a filler with no link button, which is why ResetCells stops one cell
		/// short of the end.
		/// </summary>
		const int BlankCellIndex	= 5;
		
		protected ASP.header_ascx Header1;
		protected Image AppImage;
		protected Label AppLabel;
		protected Label AppTypeLabel;
		protected System.Web.UI.WebControls.Literal Literal1;
		protected Label NoticeLabel;
		protected Panel NoticePanel;
		protected ImageButton UnloadBtn;
		protected ImageButton ReloadBtn;
		protected ImageButton DeleteButton;
		protected Panel ButtonPanel;
		protected LinkButton DetailsLink;
		protected LinkButton ViewFilesLink;
		protected LinkButton ViewAssembliesLink;
		protected LinkButton ViewLogLink;
		protected LinkButton ViewSessionsLink;
		protected HtmlTable Table1;
		protected DataGrid dgAssemblies;
		protected DataGrid dgViewLog;
		protected DataGrid dgSessions;
		protected Label WebBaseDirLabel;
		protected Label WebVirtDirLabel;
		protected Label WebPortLabel;
		protected Panel WebApplicationPanel;
		protected Label FTPBaseDirLabel;
		protected Label FTPPortLabel;
		protected Panel FTPApplicationPanel;
		protected Label RemoteBaseDirLabel;
		protected Panel RemotingApplicationPanel;
		protected Panel DetailsPanel;
		protected Label SelectedDirLabel;
		protected DataGrid FilesGrid;
		protected HtmlTable FileBrowserTable;
		protected HtmlTable Table2;
		protected HtmlForm app;

		[ System.Diagnostics.DebuggerNonUserCode()]
		protected System.Web.Profile.DefaultProfile Profile {
			get {
				return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
			}
		}

		[ System.Diagnostics.DebuggerNonUserCode()]
		protected ASP.global_asax ApplicationInstance {
			get {
				return ((ASP.global_asax)(this.Context.ApplicationInstance));
			}
		}

		/// <summary>
		/// Set in every Page_Load before any handler or view method runs, and read by all of them.
		/// </summary>
		private Seldenex.AppServer.ApplicationBase App;
		
		/// <summary>
		/// Created in InitializeComponent; ViewLog only sets its sort order before binding.
		/// </summary>
		protected System.Data.DataView LogDataView;
		
		protected void Page_Load(object sender, EventArgs e)
		{
			string Name = Request["Name"];
			
			XmlDocument document=new XmlDocument();
			document.Load(Server.MapPath("app.config"));
			
			// The admin application's own name is read from app.config on each request.
			string AdminAppTitle = document.SelectSingleNode("/configuration/application/@name").Value;
					
			// The comparison is ordinal and case-sensitive, so the unload, reload and delete
			// buttons are hidden only when the Name value exactly matches the configured admin
			// title.
			UnloadBtn.Visible = AdminAppTitle != Name;
			ReloadBtn.Visible = AdminAppTitle != Name;
			DeleteButton.Visible = AdminAppTitle != Name;
			
			NoticePanel.Visible = false;
			
			Seldenex.AppServer.ApplicationServer ServerInstance = Tools.GetApplicationServer();
			// Every later step uses App, so the Name value must name a registered application.
			App = ServerInstance.Applications[Name];
			
			if(! IsPostBack)
			{
				// Runs only on first load, because postbacks get their tab from the clicked link's
				// handler.
				ResetCells(ViewDetailsIndex);
				
				if(App.Type == "AdminApplication" )
				{
					ButtonPanel.Visible = false;
				}
				
				// FTP applications show the sessions tab, all others the assemblies tab.
				if(App.Type != "FTPApplication") 
				{
					// The sessions view casts App to FTPApplication, so its tab stays hidden for
					// every other type.
					Table1.Rows[0].Cells[ViewSessionIndex].Visible = false;
				}
				else
				{
					Table1.Rows[0].Cells[ViewAssemblyIndex].Visible = false;
				}
				
				
				// Directory links built by RenderDirectory carry folderpath, so following one
				// opens the page on the files tab.
				if(Request["folderpath"] != null)
				{
					// Runs after ResetCells(ViewDetailsIndex), so the files tab replaces details as
					// the selected tab.
					ResetCells(ViewFilesIndex);
				}
				
				//Log is current not enabled, so make it invisible
				Table1.Rows[0].Cells[ViewLogIndex].Visible = false;
			}
			
			AppLabel.Text = Server.HtmlEncode(Name);
			// The icon name comes from the lowercased type, for example type WebApplication gives
			// images/webapplication-large.png.
			AppImage.ImageUrl = "images/" + App.Type.ToLower() + "-large.png";
			
			AppTypeLabel.Text = "Type: " + Server.HtmlEncode(App.Type);
		}
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The click handlers are attached before the base initialisation.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.LogDataView = new System.Data.DataView();
			((System.ComponentModel.ISupportInitialize)(this.LogDataView)).BeginInit();
			this.UnloadBtn.Click += new System.Web.UI.ImageClickEventHandler(this.UnloadBtn_Click);
			this.ReloadBtn.Click += new System.Web.UI.ImageClickEventHandler(this.ReloadBtn_Click);
			((System.ComponentModel.ISupportInitialize)(this.LogDataView)).EndInit();
			
		}
		#endregion
		
		private void ViewAssemblies(int SelectedIndex)
		{
			// Each View method sets its own visibility from the selected index, so calling all of
			// them leaves only one view visible.
			dgAssemblies.Visible = (SelectedIndex == ViewAssemblyIndex);
			
			if(dgAssemblies.Visible == true) 
			{
				// An unloaded application leaves the source unset, so the grid binds with no
				// assembly rows.
				if(App.Loaded == true) 
				{
					dgAssemblies.DataSource = App.GetLoadedAssemblies();
				}
				
				dgAssemblies.DataBind();
			}
		}
		
		private void ViewLog(int SelectedIndex)
		{
			dgViewLog.Visible = (SelectedIndex == ViewLogIndex);
			
			if(dgViewLog.Visible == true) 
			{
				// Sorts the newest entries first.
				LogDataView.Sort = "Date desc";
				
				dgViewLog.DataBind();
			}
		}
		
		private void ViewSessions(int SelectedIndex)
		{
			dgSessions.Visible = (SelectedIndex == ViewSessionIndex);
			
			if(dgSessions.Visible == true) 
			{
				// Reached only when the sessions tab is selected, which Page_Load allows just for
				// FTP applications.
				dgSessions.DataSource = ((Seldenex.AppServer.FTPServer.FTPApplication) App).Clients;
				
				dgSessions.DataBind();
			}
		}
		
		/// <summary>
		/// Draws one directory line into the cell and then recurses into its subfolders, so the
		/// tree comes out depth first; Level counts indent images and LastItem picks the closing
		/// connector.
		/// </summary>
		private void RenderDirectory(HtmlTableCell cell, Seldenex.AppServer.ApplicationDirectory dir, int Level, bool LastItem)
		{
			// With no folderpath, the root is selected by default.
			bool CurrentSelected = (Level == 0);
			
			Seldenex.AppServer.ApplicationDirectory[] folders = dir.GetDirectories();
			
			
			if(Request["folderpath"] != null)
			{
				// The exact string match on the full name means only one node can be selected.
				CurrentSelected = (Request["folderpath"] == dir.FullName);
			}

			if(CurrentSelected == true)
			{
				// The selected directory also fills the file grid and its label during the same
				// walk.
				FilesGrid.DataSource = dir.GetFiles();
				
				FilesGrid.DataBind();
				
				SelectedDirLabel.Text = Server.HtmlEncode(dir.Name);
			}
			
			for(int i=0;i<Level;i++)
			{
				System.Web.UI.HtmlControls.HtmlImage line = new System.Web.UI.HtmlControls.HtmlImage();
				line.Align = "absmiddle";
				line.Src = "images/tree-line.gif";
				
				cell.Controls.Add(line);
			}
			
			System.Web.UI.HtmlControls.HtmlImage img = new System.Web.UI.HtmlControls.HtmlImage();
			
			if(Level != 0)
			{
				// A last child with no subfolders gets the bottom connector; for example, a root
				// with two leaf folders draws tree-item-line for the first and
				// tree-item-line-bottom for the second.
				if(LastItem == true && folders.Length == 0)
				{
				
					img.Src = "images/tree-item-line-bottom.gif";
				
				}
				else
				{
					img.Src = "images/tree-item-line.gif";
				}
			

				}
			else
			{
				// The root at level 0 gets a square icon instead of a connector.
				img.Src = "images/tree-square.gif";
			}
			img.Align = "absmiddle";
			
			cell.Controls.Add(img);
			
			if(CurrentSelected == true)
			{
				Literal literal = new System.Web.UI.WebControls.Literal();
				
				literal.Text = "<span style='background-color:silver;border-right: gray 1px solid; border-top: gray 1px solid; border-left: gray 1px solid; border-bottom: gray 1px solid;color:black'>" + Server.HtmlEncode(dir.Name) + "</span><br>";
				
				cell.Controls.Add(literal);
			}
			else
			{
				System.Web.UI.WebControls.HyperLink link = new System.Web.UI.WebControls.HyperLink();

				link.Text = Server.HtmlEncode(dir.Name) + "<br>";
				// The link reloads this page for the same application with this folder selected,
				// which Page_Load turns into the files tab.
				link.NavigateUrl = "app.aspx?name=" + Server.UrlEncode(App.Name) + "&folderpath=" + Server.UrlEncode(dir.FullName);
				
				cell.Controls.Add(link);
			}
			
			int index=0;
			foreach(Seldenex.AppServer.ApplicationDirectory child in folders)
			{
				// A child is last when its position equals the folder count minus one.
				RenderDirectory(cell, child, Level+1, index == folders.Length-1);
				
				index++;
			}
		}
		
		private void ViewFiles(int SelectedIndex)
		{
			FileBrowserTable.Visible = (SelectedIndex == ViewFilesIndex);
			
			if(FileBrowserTable.Visible == true) 
			{
				// The heading and the whole tree are added as child controls of the first cell.
				System.Web.UI.HtmlControls.HtmlTableCell cell = FileBrowserTable.Rows[0].Cells[0];
				
				Literal literal = new System.Web.UI.WebControls.Literal();
				
				literal.Text = "<b>Directory</b><br>";
				
				cell.Controls.Add(literal);
				
				
				// The walk starts at level 0 with the application root.
				RenderDirectory(FileBrowserTable.Rows[0].Cells[0], App.GetApplicationDirectory(), 0, false);
			}
		}
		
		private void ViewDetails(int SelectedIndex)
		{
			DetailsPanel.Visible = (SelectedIndex == ViewDetailsIndex);
			
			if(DetailsPanel.Visible == true) 
			{
				// The panels are chosen by the application's runtime class, and each one is filled
				// only when it is shown.
				FTPApplicationPanel.Visible = (App is Seldenex.AppServer.FTPServer.FTPApplication);
				
				if(FTPApplicationPanel.Visible == true)
				{
					Seldenex.AppServer.FTPServer.FTPApplication Application = (Seldenex.AppServer.FTPServer.FTPApplication)App;
					
					FTPBaseDirLabel.Text = Application.BaseDirectory;
					FTPPortLabel.Text = Application.Port.ToString();
				}
				
				WebApplicationPanel.Visible = (App is Seldenex.AppServer.WebServer.WebApplication);
				
				if(WebApplicationPanel.Visible == true)
				{
					Seldenex.AppServer.WebServer.WebApplication Application = (Seldenex.AppServer.WebServer.WebApplication)App;
					
					WebBaseDirLabel.Text = Application.BaseDirectory;
					WebPortLabel.Text = Application.Port.ToString();
					// Only the first virtual directory is displayed.
					WebVirtDirLabel.Text = Application.VirtualDirectories[0].vPath;
				}
				
				RemotingApplicationPanel.Visible = (App is Seldenex.AppServer.RemotingServer.RemotingApplication);
				
				if(RemotingApplicationPanel.Visible == true)
				{
					RemoteBaseDirLabel.Text = App.BaseDirectory;
				}
			}
		}
		
		private void ResetCells(int SelectedIndex)
		{
			// The loop resets every tab but the trailing filler cell and disables only the
			// selected tab's link, so it cannot be clicked again.
			for(int i=0;i<Table1.Rows[0].Cells.Count-1;i++)
			{
				Table1.Rows[0].Cells[i].BgColor = "#f6f6f6";
				Table1.Rows[0].Cells[i].Width = "137px";
				Table1.Rows[0].Cells[i].Style["BORDER-TOP"] = "gray 1px solid";
				
				// Each tab cell must hold a LinkButton as its first child control, or this cast
				// throws.
				LinkButton button = (LinkButton) Table1.Rows[0].Cells[i].Controls[0];
				
				button.Enabled = (i != SelectedIndex);
			}
			
			// The selected tab is then drawn darker with a thicker top border.
			Table1.Rows[0].Cells[SelectedIndex].BgColor = "#dedede";
			Table1.Rows[0].Cells[SelectedIndex].Style["BORDER-TOP"] = "gray 3px solid";
			
			ViewAssemblies(SelectedIndex);
			ViewLog(SelectedIndex);
			ViewSessions(SelectedIndex);
			ViewDetails(SelectedIndex);
			ViewFiles(SelectedIndex);
			
			
			// The unload button and warning text follow the loaded state on every tab change.
			if(App.Loaded == true)
			{
				UnloadBtn.ImageUrl = "/images/unload-button.png";
			}
			else
			{
				UnloadBtn.ImageUrl = "/images/unload-button-disabled.png";
			}
				
			UnloadBtn.Enabled = App.Loaded;
			
				
			if(App.Loaded == false)
			{
				Literal1.Text = "<br><br><img src='images/warning-small.png' align=absmiddle><b>&nbsp;Application is currently not loaded.</b>";
			} else {
				Literal1.Text = null;
			}
		}
		
		
		protected void ViewLogLink_Click(object sender, EventArgs e)
		{
			ResetCells(ViewLogIndex);
		}

		protected void ViewSessionsLink_Click(object sender, EventArgs e)
		{
			ResetCells(ViewSessionIndex);
		}

		protected void ViewAssembliesLink_Click(object sender, EventArgs e)
		{
			ResetCells(ViewAssemblyIndex);
		}

		protected void DetailsLink_Click(object sender, EventArgs e)
		{
			ResetCells(ViewDetailsIndex);
		}

		protected void ViewFilesLink_Click(object sender, EventArgs e)
		{
			ResetCells(ViewFilesIndex);
		}

		private void UnloadBtn_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// A postback does not rerun ResetCells, so the button state and notice are updated
			// here directly.
			App.Unload();
			
			NoticePanel.Visible = true;
			NoticeLabel.Text = "The selected application has been unload.  Press reload to bring it back online.";
			UnloadBtn.Enabled = false;
			UnloadBtn.ImageUrl = "images/unload-button-disabled.png";
		}

		private void ReloadBtn_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// The request blocks, checking every 200 ms, until the application reports that it is
			// loaded.
			App.Reload();
			
			System.Threading.Thread.Sleep(200);
			
			while(App.Loaded != true)
			{
				System.Threading.Thread.Sleep(200);
			}
			
			NoticePanel.Visible = true;
			NoticeLabel.Text = "The selected application has been reloaded.";

			
			UnloadBtn.ImageUrl = "images/unload-button.png";
			UnloadBtn.Enabled = true;
			
			// Clears the not-loaded warning that ResetCells may have set.
			Literal1.Text = null;
		}

		protected void DeleteButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Seldenex.AppServer.ApplicationServer Server = Tools.GetApplicationServer();
			
			// The application is removed by name, and then the browser is sent to node.aspx,
			// because this page can no longer resolve it.
			Server.UndeployApplication(App.Name);
			
			Response.Redirect("node.aspx");
		}
	}
}
