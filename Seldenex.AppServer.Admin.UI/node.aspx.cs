using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Seldenex.AppServer.Admin.UI
{
	/// <summary>
	/// Summary description for node.
	/// </summary>
	public class node : System.Web.UI.Page, IRequiresSessionState
	{
		protected ASP.header_ascx Header1 = null;
		protected System.Web.UI.WebControls.DataGrid AppGrid;
		protected System.Web.UI.WebControls.Label NotConfiguredLabel;
		protected System.Web.UI.HtmlControls.HtmlImage graphImage;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Stores the query or form value "node" in session on every load, null when absent.
			Session["node"] = Request["node"];
			ApplicationServer srv = Tools.GetApplicationServer();
			AppGrid.DataSource = srv.Applications;
			AppGrid.DataBind();
			// A null sample means monitoring returned nothing; the grid and graph are hidden and a
			// notice shown.
			SysInfo.Sample sample = srv.GetMonitorStaticSample();
			if (sample != null)
			{
				DataGrid1.DataSource = sample.Items;
				DataGrid1.DataBind();
			}
			else
			{
				graphImage.Visible = false;
				DataGrid1.Visible = false;
				NotConfiguredLabel.Visible = true;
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
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
		}
		#endregion

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Number of category rows inserted so far; offsets later insert positions.
		/// </summary>
		private int CategoryRows = 0;

		protected string ConvertStatus(bool Loaded)
		{
			if (Loaded)
				return "Loaded";
			else
				return "Not Loaded";
		}

		/// <summary>
		/// Input is in milliseconds; e.g. 90061000 gives "1 days 1 hours 1 minutes 1 seconds".
		/// </summary>
		private string TickCountToString(long tickcount)
		{
			tickcount /= 1000;
			long days = tickcount/(60*60*24);
			tickcount -= days * (60*60*24);
			long hours = tickcount/(60*60);
			tickcount -= hours * (60*60);
			long minutes = tickcount / 60;
			tickcount -= minutes * 60;
			long seconds = tickcount;
			// Days are omitted when zero; hours still print as "0 hours".
			if (days == 0)
				return String.Format("{0} hours {1} minutes {2} seconds", hours, minutes, seconds);
			else
                return String.Format("{0} days {1} hours {2} minutes {3} seconds", days, hours, minutes, seconds);
		}

		/// <summary>
		/// Items must arrive sorted by category, otherwise a category gets more than one header
		/// row.
		/// </summary>
		private string LastCategory = null;

		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Header and footer rows have no DataItem and are skipped.
			if (e.Item.DataItem != null)
			{
				SysInfo.SampleEntry item = (SysInfo.SampleEntry)(e.Item.DataItem);
				if (LastCategory != item.Category)
				{
					LastCategory = item.Category;
					//Create the new row and add it to the table. 
					CategoryRows ++;
					// The grid renders through a single child Table, whose rows include the header
					// row.
					Table dataTable = (System.Web.UI.WebControls.Table)DataGrid1.Controls[0];
					TableCell contentCell = new TableCell();
					contentCell.BackColor = Color.FromName("#006699");
					contentCell.ColumnSpan = DataGrid1.Columns.Count;

					Label nameLabel = new Label();
					nameLabel.Text = item.Category;
					nameLabel.ForeColor = Color.White;
					nameLabel.Font.Bold = true;
					contentCell.Controls.Add(nameLabel);
					DataGridItem infoRow = new DataGridItem(0, 0, ListItemType.Item);
					infoRow.Cells.Add(contentCell);
					// ItemIndex plus CategoryRows counts the header row and the category rows already
					// added, placing this one just above the current item, e.g. the first item at
					// index 0 with CategoryRows 1 goes to row 1.
					dataTable.Rows.AddAt(e.Item.ItemIndex + CategoryRows, infoRow);
				}
			}
		}
	}
}
