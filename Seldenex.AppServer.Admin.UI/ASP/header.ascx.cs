namespace ASP
{
    using Seldenex.AppServer.Admin.UI;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// The compiled header control that the pages create: the site's title bar and menu, in a
    /// table of its own above each page's frame.
    /// </summary>
    public class header_ascx : Seldenex.AppServer.Admin.UI.header {

        protected override void Render(HtmlTextWriter writer) {
            writer.Write("<TABLE width=\"700\" align=\"center\">\r\n\t<TR>\r\n\t\t<TD bgColor=\"#000066\" colSpan=\"3\"><FONT face=\"Verdana\" color=\"white\" size=\"4\">&nbsp;");
            writer.Write(HttpUtility.HtmlEncode(PageTitle != null ? PageTitle : "Application Server Administration"));
            writer.Write("</FONT></TD>\r\n\t</TR>\r\n\t<TR>\r\n\t\t<TD width=\"23\" bgColor=\"iceblue\"></TD>\r\n\t\t<TD style=\"width: 654px\"><FONT face=\"Verdana\" size=\"2\">" +
                "<A href=\"default.aspx\">Cluster</A> | <A href=\"node.aspx\">Node</A> | <A href=\"users.aspx\">Users</A> | " +
                "<A href=\"deploy.aspx\">Deploy</A> | <A href=\"log.aspx\">Log</A></FONT></TD>\r\n\t</TR>\r\n</TABLE>\r\n");
        }
    }
}
