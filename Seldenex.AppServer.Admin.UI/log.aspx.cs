namespace Seldenex.AppServer.Admin.UI {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Profile;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Seldenex.AppServer;
	using System.IO;

	/// <summary>
	///		Summary description for log.
	/// </summary>
	public class log : System.Web.UI.Page, IRequiresSessionState
	{	   		   

		protected ASP.global_asax ApplicationInstance
		{   		   		    			    
			get
			{		    				
				return (ASP.global_asax) Context.ApplicationInstance;		    	
			}
		}	    

		protected DefaultProfile Profile {
			get {
				return (DefaultProfile)Context.Profile;
			}
		}
		
		
		protected ASP.header_ascx Header1;
		protected Button Button1;
		protected DataGrid LogGrid;
		protected HtmlForm Form1;

		/// <summary>
		/// Reads the server's log XML into a DataSet and binds its first table sorted newest first.
		/// ds.Tables[0] throws if the XML yields no table.
		/// </summary>
		private void LoadData()
		{
			DataSet ds = new DataSet();
			ApplicationServer app = Tools.GetApplicationServer();
			string logEntries = app.GetLogEntries();
			StringReader reader = new StringReader(logEntries);
			ds.ReadXml(reader);
			DataTable table = ds.Tables[0];
			// Sorting the DefaultView rather than the rows keeps the order in the table cached
			// below, so paging reuses it.
			table.DefaultView.Sort = "timestamp desc";
			LogGrid.DataSource = table.DefaultView;
			LogGrid.DataBind();
			// Cached so page changes rebind without calling the server again.
			Session["Log"] = table;

		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Loads only on first request; later postbacks rely on the session copy.
			if (!IsPostBack) 
			{
				LoadData();
			}			
			// Put user code to initialize the page here
		}

		override protected void OnInit(EventArgs e)
		{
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
		private void InitializeComponent()
		{    
			LogGrid.PageIndexChanged += new DataGridPageChangedEventHandler(LogGrid_PageIndexChanged);
		}

		private void LogGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e) 
		{
			// Reloads the log when the session has lost it
			if (Session["Log"] == null)
				LoadData();
			LogGrid.DataSource = ((DataTable) Session["Log"]).DefaultView; 
			LogGrid.CurrentPageIndex = e.NewPageIndex;
			LogGrid.DataBind(); 
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// Reset first, because the fresh log may have fewer pages than the current index.
			LogGrid.CurrentPageIndex = 0;
			LoadData();
		}

		

	}

	
}
