/*
 * Builds the users page at run time: a header and a two-column grid of users inside a post-back
 * form, plus a link for adding a user. As with the deploy page, the constructor caches a string
 * resource and a list of file dependencies in statics once, and FrameworkInitialize uses them
 * while building the tree. The grid is only configured here. The users class sets its data source
 * and binds it in Page_Load, so each row must expose UserName and FullName.
 */
#pragma warning disable 1591

namespace ASP {
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// Subclasses the users class so dgUserList and Header1 can be assigned directly by the
    /// builders.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class users_aspx : Seldenex.AppServer.Admin.UI.users, System.Web.IHttpHandler {
        
        /// <summary>
        /// Guards the one-time setup in the constructor; the resource and dependency statics are
        /// shared by every instance.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__stringResource;
        
        private static object @__fileDependencies;

        
        public users_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/users.aspx";
            if ((global::ASP.users_aspx.@__initialized == false)) {
                global::ASP.users_aspx.@__stringResource = this.ReadStringResource();
                dependencies = new string[4];
                dependencies[0] = "~/users.aspx";
                dependencies[1] = "~/users.aspx.cs";
                dependencies[2] = "~/header.ascx";
                dependencies[3] = "~/header.ascx.cs";
                global::ASP.users_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.users_aspx.@__initialized = true;
            }
            // A very large limit in seconds, so slow requests to this page are not ended by the
            // default timeout.
            this.Server.ScriptTimeout = 30000000;
        }

        /// <summary>
        /// Sets only PageTitle on the header; PageType is left at whatever value the header class
        /// gives it.
        /// </summary>
        private global::ASP.header_ascx @__BuildControlHeader1() {
            global::ASP.header_ascx @__ctrl;
            @__ctrl = new global::ASP.header_ascx();
            this.Header1 = @__ctrl;
            System.Web.UI.UserControl @__parser = ((System.Web.UI.UserControl)(@__ctrl));
            @__parser.InitializeAsUserControl(this.Page);
            @__ctrl.ID = "Header1";
            ((global::Seldenex.AppServer.Admin.UI.header)(@__ctrl)).PageTitle = "Users";
            return @__ctrl;
        }
        
        /// <summary>
        /// Header-row style for the whole grid: bold text on a light grey background.
        /// </summary>
        private void @__BuildControl__control3(System.Web.UI.WebControls.TableItemStyle @__ctrl) {
            @__ctrl.Font.Bold = true;
            @__ctrl.BackColor = System.Drawing.Color.Gainsboro;
        }
        
        /// <summary>
        /// Sets the User column's header cell to 120 pixels wide; the Name column keeps its default
        /// width.
        /// </summary>
        private void @__BuildControl__control6(System.Web.UI.WebControls.TableItemStyle @__ctrl) {
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(120D, System.Web.UI.WebControls.UnitType.Pixel);
        }
        
        /// <summary>
        /// Each row links to the user's edit page. For a row whose UserName is "admin", the link
        /// text is "admin" and its target is user.aspx?username=admin.
        /// </summary>
        private System.Web.UI.WebControls.HyperLinkColumn @__BuildControl__control5() {
            System.Web.UI.WebControls.HyperLinkColumn @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.HyperLinkColumn();
            @__ctrl.DataNavigateUrlField = "UserName";
            @__ctrl.DataNavigateUrlFormatString = "user.aspx?username={0}";
            @__ctrl.DataTextField = "UserName";
            @__ctrl.HeaderText = "User";
            this.@__BuildControl__control6(@__ctrl.HeaderStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Shows the FullName value of each data item under the "Name" header.
        /// </summary>
        private System.Web.UI.WebControls.BoundColumn @__BuildControl__control7() {
            System.Web.UI.WebControls.BoundColumn @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.BoundColumn();
            @__ctrl.DataField = "FullName";
            @__ctrl.HeaderText = "Name";
            return @__ctrl;
        }
        
        /// <summary>
        /// Adds the User column and then the Name column; this order sets their left-to-right order
        /// in the grid.
        /// </summary>
        private void @__BuildControl__control4(System.Web.UI.WebControls.DataGridColumnCollection @__ctrl) {
            System.Web.UI.WebControls.HyperLinkColumn @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control5();
            @__ctrl.Add(@__ctrl1);
            System.Web.UI.WebControls.BoundColumn @__ctrl2;
            @__ctrl2 = this.@__BuildControl__control7();
            @__ctrl.Add(@__ctrl2);
        }
        
        private System.Web.UI.WebControls.DataGrid @__BuildControldgUserList() {
            System.Web.UI.WebControls.DataGrid @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DataGrid();
            this.dgUserList = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "dgUserList";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(500D, System.Web.UI.WebControls.UnitType.Pixel);
            // With automatic columns turned off, only the two columns added below appear, whatever
            // other fields the user list items have.
            @__ctrl.AutoGenerateColumns = false;
            @__ctrl.Font.Names = new string[] {"Verdana"};
            @__ctrl.Font.Size = System.Web.UI.WebControls.FontUnit.XSmall;
            this.@__BuildControl__control3(@__ctrl.HeaderStyle);
            this.@__BuildControl__control4(@__ctrl.Columns);
            return @__ctrl;
        }
        
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            @__ctrl.Method = "post";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t"));
            global::ASP.header_ascx @__ctrl1;
            @__ctrl1 = this.@__BuildControlHeader1();
            @__parser.AddParsedSubObject(@__ctrl1);
            // Markup between the header and the grid comes from the cached string resource.
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(6357, 733, true));
            System.Web.UI.WebControls.DataGrid @__ctrl2;
            @__ctrl2 = this.@__BuildControldgUserList();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</P>\r\n\t\t\t\t\t\t<P><A href=\"user.aspx?new\"><FONT face=\"Verdana\" size=\"2\">Add user...</"+
                        "FONT></A></P>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t</TR>\r\n\t\t\t</TABLE>\r\n\t\t"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Adds the leading resource markup, the form, and the closing tags, in that order, to the
        /// page's own control collection.
        /// </summary>
        private void @__BuildControlTree(global::ASP.users_aspx @__ctrl) {
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(7090, 483, true));
            System.Web.UI.HtmlControls.HtmlForm @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control2();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t</body>\r\n</HTML>\r\n"));
        }
        
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.SetStringResourcePointer(global::ASP.users_aspx.@__stringResource, 0);
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.users_aspx.@__fileDependencies);
            // Checks later reads of form and query values for markup-like input, throwing if any
            // is found.
            this.Request.ValidateInput();
        }
        
        public override int GetTypeHashCode() {
            return -1332360952;
        }
        
        /// <summary>
        /// Delegates to Page.ProcessRequest, which builds the tree and then runs Page_Load in the
        /// users class.
        /// </summary>
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
#pragma warning restore 1591
