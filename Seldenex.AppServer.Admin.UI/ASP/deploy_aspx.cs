/*
 * Builds the deploy page's controls at run time and serves the page as an HTTP handler on top of
 * the deploy class, filling that class's control fields and wiring its click handlers. The
 * constructor loads a string resource and a list of file dependencies into static fields on the
 * first run only. FrameworkInitialize then points the page at that resource, builds the tree and
 * registers the dependencies. Building nests: the form builder calls the header, error, upload and
 * deploy panel builders, and each creates its child controls, stores them in the matching
 * base-class fields and places them between literal markup. Warning 1591 (missing XML comment) is
 * turned off for this file.
 */
#pragma warning disable 1591

namespace ASP {
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    
    
    /// <summary>
    /// Derives from the deploy class so the builders can assign its protected fields and hook its
    /// protected Click handlers; as an IHttpHandler, requests reach ProcessRequest.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class deploy_aspx : global::Seldenex.AppServer.Admin.UI.deploy, global::System.Web.IHttpHandler {
        
        /// <summary>
        /// Stays false until the first constructor finishes the one-time setup; every later
        /// instance reuses the two statics below.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// FrameworkInitialize passes this to SetStringResourcePointer, and each
        /// CreateResourceBasedLiteralControl call reads from it, so it must be set before the tree
        /// is built.
        /// </summary>
        private static object @__stringResource;
        
        private static object @__fileDependencies;

        
        /// <summary>
        /// Runs for every request instance, but only the first one reads the resource and builds
        /// the dependency list.
        /// </summary>
        public deploy_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/deploy.aspx";
            if ((global::ASP.deploy_aspx.@__initialized == false)) {
                global::ASP.deploy_aspx.@__stringResource = this.ReadStringResource();
                dependencies = new string[4];
                dependencies[0] = "~/deploy.aspx";
                dependencies[1] = "~/deploy.aspx.cs";
                dependencies[2] = "~/header.ascx";
                dependencies[3] = "~/header.ascx.cs";
                // Wraps the four paths (the page and the header control, each with its code file)
                // into one object that AddWrappedFileDependencies adds for each instance.
                global::ASP.deploy_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.deploy_aspx.@__initialized = true;
            }
            // ScriptTimeout is in seconds, so a long upload and deployment in UploadButton_Click
            // does not hit the default request time limit.
            this.Server.ScriptTimeout = 30000000;
        }

        /// <summary>
        /// Stores the header in Header1 and joins it to this page with InitializeAsUserControl
        /// before setting its ID. The casts reach PageType and PageTitle on the header base class.
        /// </summary>
        private global::ASP.header_ascx @__BuildControlHeader1() {
            global::ASP.header_ascx @__ctrl;
            @__ctrl = new global::ASP.header_ascx();
            this.Header1 = @__ctrl;
            System.Web.UI.UserControl @__parser = ((System.Web.UI.UserControl)(@__ctrl));
            @__parser.InitializeAsUserControl(this.Page);
            @__ctrl.ID = "Header1";
            ((global::Seldenex.AppServer.Admin.UI.header)(@__ctrl)).PageType = "node";
            ((global::Seldenex.AppServer.Admin.UI.header)(@__ctrl)).PageTitle = "Deploy";
            return @__ctrl;
        }
        
        /// <summary>
        /// The literal "Label" is the text shown until UploadButton_Click puts an exception message
        /// here; the red colour marks it as an error.
        /// </summary>
        private System.Web.UI.WebControls.Label @__BuildControlErrorLabel() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.ErrorLabel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ErrorLabel";
            @__ctrl.ForeColor = System.Drawing.Color.Red;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wraps the error icon and ErrorLabel between literal markup. The panel starts hidden, and
        /// only the catch in UploadButton_Click shows it.
        /// </summary>
        private System.Web.UI.WebControls.Panel @__BuildControlErrorPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ErrorPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ErrorPanel";
            @__ctrl.Visible = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t<IMG src=\"images/error-small.png\" align=\"absMiddle\">\r\n\t\t\t\t\t\t\t" +
                        "\t\t\t"));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControlErrorLabel();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t<BR>\r\n\t\t\t\t\t\t\t\t\t\t<BR>\r\n\t\t\t\t\t\t\t\t\t"));
            return @__ctrl;
        }
        
        /// <summary>
        /// The file input whose PostedFile UploadButton_Click reads. Its ID and Name are both
        /// "FileBox", so the posted file arrives under that field name.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlInputFile @__BuildControlFileBox() {
            System.Web.UI.HtmlControls.HtmlInputFile @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputFile();
            this.FileBox = @__ctrl;
            @__ctrl.ID = "FileBox";
            System.Web.UI.IAttributeAccessor @__parser = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
            @__parser.SetAttribute("style", "WIDTH: 490px; HEIGHT: 22px");
            @__parser.SetAttribute("type", "file");
            @__ctrl.Size = 62;
            @__ctrl.Name = "FileBox";
            return @__ctrl;
        }
        
        /// <summary>
        /// Click goes to UploadButton_Click in the deploy class, which reads the file and deploys
        /// it.
        /// </summary>
        private System.Web.UI.WebControls.Button @__BuildControlUploadButton() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.UploadButton = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "UploadButton";
            @__ctrl.Text = "Upload";
            @__ctrl.Click += new System.EventHandler(this.UploadButton_Click);
            return @__ctrl;
        }
        
        /// <summary>
        /// Click goes to CancelButton_Click, which redirects to default.aspx without reading the
        /// file.
        /// </summary>
        private System.Web.UI.WebControls.Button @__BuildControlCancelButton() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.CancelButton = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "CancelButton";
            @__ctrl.Text = "Cancel";
            @__ctrl.Click += new System.EventHandler(this.CancelButton_Click);
            return @__ctrl;
        }
        
        /// <summary>
        /// Visible by default, so the file box and both buttons show on first load. It is hidden
        /// only after a deployment succeeds.
        /// </summary>
        private System.Web.UI.WebControls.Panel @__BuildControlUploadPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.UploadPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "UploadPanel";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Select deployment package:</FONT></FONT></FONT></FONT><BR>\r\n\t\t\t\t\t\t"));
            System.Web.UI.HtmlControls.HtmlInputFile @__ctrl1;
            @__ctrl1 = this.@__BuildControlFileBox();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t<P></P>\r\n\t\t\t\t\t\t<P></P>\r\n\t\t\t\t\t\t<P>\r\n\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Button @__ctrl2;
            @__ctrl2 = this.@__BuildControlUploadButton();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("&nbsp;\r\n\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Button @__ctrl3;
            @__ctrl3 = this.@__BuildControlCancelButton();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</P>\r\n\t\t\t\t\t\t<P>"));
            return @__ctrl;
        }
        
        private System.Web.UI.WebControls.Label @__BuildControlAppNameLabel() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.AppNameLabel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "AppNameLabel";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
            return @__ctrl;
        }
        
        private System.Web.UI.WebControls.Label @__BuildControlAppTypeLabel() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.AppTypeLabel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "AppTypeLabel";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Starts hidden. After a successful deployment UploadButton_Click shows it, with
        /// AppNameLabel and AppTypeLabel set from the deployed application.
        /// </summary>
        private System.Web.UI.WebControls.Panel @__BuildControlDeployPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.DeployPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "DeployPanel";
            @__ctrl.Visible = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t<P><IMG src=\"images/light-blub-small.png\" align=\"absMiddle\"><F"+
                        "ONT face=\"Verdana\" size=\"2\">The \r\n\t\t\t\t\t\t\t\t\t\tapplication package was uploa"+
                        "ded successfully.</FONT></P>\r\n\t\t\t\t\t\t\t\t<P><FONT face=\"Verdana\" size=\"2\">App"+
                        "lication: </FONT>\r\n\t\t\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControlAppNameLabel();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t<FONT face=\"Verdana\" size=\"2\">Type: </FONT>\r\n\t\t\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Label @__ctrl2;
            @__ctrl2 = this.@__BuildControlAppTypeLabel();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</P>\r\n\t\t\t\t\t\t\t\t<P><FONT face=\"Verdana\" size=\"2\"><A href=\"default.aspx\">Return "+
                        "to node summary...</A></FONT></P>\r\n\t\t\t\t\t\t\t"));
            return @__ctrl;
        }
        
        /// <summary>
        /// The form that holds every interactive control on the page, including the header.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            @__ctrl.Method = "post";
            // Multipart encoding is needed for the file input to post its contents. Without it
            // PostedFile is null, and UploadButton_Click throws into its catch.
            @__ctrl.Enctype = "multipart/form-data";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t"));
            global::ASP.header_ascx @__ctrl1;
            @__ctrl1 = this.@__BuildControlHeader1();
            @__parser.AddParsedSubObject(@__ctrl1);
            // This literal markup comes from the shared string resource set in
            // FrameworkInitialize, not from an inline string.
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(5037, 837, true));
            System.Web.UI.WebControls.Panel @__ctrl2;
            @__ctrl2 = this.@__BuildControlErrorPanel();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Panel @__ctrl3;
            @__ctrl3 = this.@__BuildControlUploadPanel();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Panel @__ctrl4;
            @__ctrl4 = this.@__BuildControlDeployPanel();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t</FONT></FONT></FONT></FONT>\r\n\t\t\t\t\t\t<P></P>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t</TR>\r\n\t\t\t</TABLE>\r\n\t\t"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the root of the tree: leading markup from the resource, then the form, then the
        /// closing body and HTML tags.
        /// </summary>
        private void @__BuildControlTree(global::ASP.deploy_aspx @__ctrl) {
            // Sets the culture before any control is created, so culture-dependent settings apply
            // to the whole tree.
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(5874, 483, true));
            System.Web.UI.HtmlControls.HtmlForm @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control2();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t</body>\r\n</HTML>\r\n"));
        }
        
        /// <summary>
        /// Runs before the page lifecycle events. The base call must come first, and the resource
        /// pointer must be set before the tree is built.
        /// </summary>
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.SetStringResourcePointer(global::ASP.deploy_aspx.@__stringResource, 0);
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.deploy_aspx.@__fileDependencies);
            // Turns on request validation, so later reads of form or query values are checked for
            // markup-like input and throw if it is found.
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// Returns a fixed constant for this page type instead of computing a hash.
        /// </summary>
        public override int GetTypeHashCode() {
            return 421129048;
        }
        
        /// <summary>
        /// Hands the context to Page.ProcessRequest, which runs the page lifecycle, including
        /// FrameworkInitialize and the button Click events.
        /// </summary>
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
#pragma warning restore 1591
