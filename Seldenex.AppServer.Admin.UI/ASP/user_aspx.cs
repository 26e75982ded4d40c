/*
 * Builds the control tree of the user add/edit admin page at ~/user.aspx. The class derives from
 * Seldenex.AppServer.Admin.UI.user and fills that class's control fields as it creates each
 * control. The constructor reads a string resource and a file-dependency list once for all
 * instances. On each request, FrameworkInitialize points the page at that resource and runs the
 * tree builder, which nests a header user control, action buttons, user fields, two data grids and
 * a role-picker table inside one post-back form. Each build method creates one control, stores it
 * in its base field, sets fixed properties and returns it to its parent, so the order of additions
 * here is the render order.
 */
namespace ASP {
[System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public class user_aspx : Seldenex.AppServer.Admin.UI.user, System.Web.IHttpHandler {
    /// <summary>
    /// Static, so it is shared by every instance of the page. It turns true after the first
    /// constructor has loaded the resource and the dependency list, and later instances reuse both
    /// instead of loading them again.
    /// </summary>
    private static bool @__initialized;
    /// <summary>
    /// Holds the page's string resource, read once in the constructor. It is handed to
    /// SetStringResourcePointer for every instance so that resource-based literals can find their
    /// text.
    /// </summary>
    private static object @__stringResource;
    /// <summary>
    /// The wrapped dependency list for the page's source files. It is built once and attached to
    /// each instance in FrameworkInitialize.
    /// </summary>
    private static object @__fileDependencies;
    public user_aspx() {
        // Ties this instance to ~/user.aspx. It is set for every instance, unlike the one-time
        // work inside the block below.
        this.AppRelativeVirtualPath = "~/user.aspx";
        // Only an instance that finds the flag false does the resource read and dependency
        // wrapping. The flag is set last, so if either call throws, the flag stays false and the
        // next instance tries again.
        if ((user_aspx.@__initialized == false)) {
            user_aspx.@__stringResource = this.ReadStringResource();
            // Names the markup and code files of both the page and the embedded header control.
            // Any file the page is built from has to appear in this list.
            user_aspx.@__fileDependencies = this.GetWrappedFileDependencies(new string[] {
                        "~/user.aspx",
                        "~/header.ascx",
                        "~/header.ascx.cs",
                        "~/user.aspx.cs"});
            user_aspx.@__initialized = true;
        }
        // Sets the script timeout, counted in seconds, through the server object of the current
        // context. That is why it runs on every construction rather than inside the one-time
        // block.
        this.Server.ScriptTimeout = 30000000;
    }
    /// <summary>
    /// Creates the header user control and stores it in Header1. InitializeAsUserControl is called
    /// against this page before the ID, page type "user" and title "Add/Edit User" are assigned, so
    /// the control is set up as a child of this page even though it is created in code.
    /// </summary>
    private header_ascx @__BuildControlHeader1() {
        header_ascx @__ctrl;
        @__ctrl = new header_ascx();
        base.Header1 = @__ctrl;
        @__ctrl.InitializeAsUserControl(this.Page);
        @__ctrl.ID = "Header1";
        @__ctrl.PageType = "user";
        @__ctrl.PageTitle = "Add/Edit User";
        return @__ctrl;
    }
    private System.Web.UI.WebControls.Image @__BuildControlAppImage() {
        System.Web.UI.WebControls.Image @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Image();
        base.AppImage = @__ctrl;
        // The stylesheet skin is applied before any explicit property, so the values set
        // afterwards override whatever the theme's skin supplies. Each build method here that
        // calls ApplyStyleSheetSkin keeps this order.
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "AppImage";
        @__ctrl.ImageAlign = System.Web.UI.WebControls.ImageAlign.AbsMiddle;
        @__ctrl.ImageUrl = "images/user-setup.png";
        return @__ctrl;
    }
    /// <summary>
    /// Label heading the page, holding placeholder text until it is set elsewhere.
    /// </summary>
    private System.Web.UI.WebControls.Label @__BuildControlUserLabel() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        base.UserLabel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "UserLabel";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        // When a Label is given a single literal child, it takes that literal's text as its Text.
        // The label therefore starts out reading "Label" until something assigns it.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
        return @__ctrl;
    }
    /// <summary>
    /// The four action buttons built here and in the next three methods differ only in ID, base
    /// field and image path. None of them has a click handler attached in this class.
    /// </summary>
    private System.Web.UI.WebControls.ImageButton @__BuildControlEditButton() {
        System.Web.UI.WebControls.ImageButton @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ImageButton();
        base.EditButton = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "EditButton";
        @__ctrl.ImageUrl = "images/edit-button.png";
        return @__ctrl;
    }
    private System.Web.UI.WebControls.ImageButton @__BuildControlDeleteButton() {
        System.Web.UI.WebControls.ImageButton @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ImageButton();
        base.DeleteButton = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "DeleteButton";
        @__ctrl.ImageUrl = "images/delete-button.png";
        return @__ctrl;
    }
    private System.Web.UI.WebControls.ImageButton @__BuildControlSaveButton() {
        System.Web.UI.WebControls.ImageButton @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ImageButton();
        base.SaveButton = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "SaveButton";
        @__ctrl.ImageUrl = "images/save-button.png";
        return @__ctrl;
    }
    private System.Web.UI.WebControls.ImageButton @__BuildControlCancelButton() {
        System.Web.UI.WebControls.ImageButton @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ImageButton();
        base.CancelButton = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "CancelButton";
        @__ctrl.ImageUrl = "images/cancel-button.png";
        return @__ctrl;
    }
    /// <summary>
    /// Extra-small orange note placed under the action buttons; its text says delete is unavailable
    /// for the signed-in account. Its Visible is not touched here, so it renders unless something
    /// changes it.
    /// </summary>
    private System.Web.UI.WebControls.Label @__BuildControlDeleteExplainLabel() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        base.DeleteExplainLabel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "DeleteExplainLabel";
        @__ctrl.Font.Size = System.Web.UI.WebControls.FontUnit.@XXSmall;
        @__ctrl.ForeColor = System.Drawing.Color.@Orange;
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("You\'re logged in under this account.  Delete is unavailable."));
        return @__ctrl;
    }
    /// <summary>
    /// Second orange note, stating that the user cannot be modified because the storage provider is
    /// read-only.
    /// </summary>
    private System.Web.UI.WebControls.Label @__BuildControlReadonlyExplainLabel() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        base.ReadonlyExplainLabel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "ReadonlyExplainLabel";
        @__ctrl.Font.Size = System.Web.UI.WebControls.FontUnit.@XXSmall;
        @__ctrl.ForeColor = System.Drawing.Color.@Orange;
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        // The message is written as two string constants joined with +, which yields one string.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Note: The user can not be modified since this user storage provider is read-" +
                    "only."));
        return @__ctrl;
    }
    /// <summary>
    /// Unlike the full name, email and active editors, this box keeps the default Visible true. Its
    /// visibility is governed by UsernamePanel, which wraps it.
    /// </summary>
    private System.Web.UI.WebControls.TextBox @__BuildControlUsernameBox() {
        System.Web.UI.WebControls.TextBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.TextBox();
        base.UsernameBox = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "UsernameBox";
        return @__ctrl;
    }
    /// <summary>
    /// Groups the "Username:" caption and UsernameBox. Setting the panel's Visible hides both at
    /// once, which the other fields cannot do because their captions sit outside any panel.
    /// </summary>
    private System.Web.UI.WebControls.Panel @__BuildControlUsernamePanel() {
        System.Web.UI.WebControls.Panel @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Panel();
        base.UsernamePanel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "UsernamePanel";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Username: \r\n"));
        // The box is built inside the panel builder, after the caption literal. So UsernameBox is
        // assigned only as part of building the panel, and it renders after the caption.
        System.Web.UI.WebControls.TextBox @__ctrl2 = @__BuildControlUsernameBox();
        @__parser.AddParsedSubObject(@__ctrl2);
        return @__ctrl;
    }
    private System.Web.UI.WebControls.Label @__BuildControlFullNameLabel() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        base.FullNameLabel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "FullNameLabel";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
        return @__ctrl;
    }
    /// <summary>
    /// Starts hidden while FullNameLabel shows. The email and active fields follow the same pattern
    /// of a visible label and a hidden editor, so making a field editable means showing its editor
    /// and, if wanted, hiding its label.
    /// </summary>
    private System.Web.UI.WebControls.TextBox @__BuildControlFullNameBox() {
        System.Web.UI.WebControls.TextBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.TextBox();
        base.FullNameBox = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "FullNameBox";
        @__ctrl.Visible = false;
        return @__ctrl;
    }
    private System.Web.UI.WebControls.Label @__BuildControlEmailLabel() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        base.EmailLabel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "EmailLabel";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
        return @__ctrl;
    }
    private System.Web.UI.WebControls.TextBox @__BuildControlEmailBox() {
        System.Web.UI.WebControls.TextBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.TextBox();
        base.EmailBox = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "EmailBox";
        @__ctrl.Visible = false;
        return @__ctrl;
    }
    private System.Web.UI.WebControls.Label @__BuildControlActiveLabel() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        base.ActiveLabel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "ActiveLabel";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Label"));
        return @__ctrl;
    }
    /// <summary>
    /// The active flag's editor, also hidden at start next to its visible label.
    /// </summary>
    private System.Web.UI.WebControls.CheckBox @__BuildControlActiveCheck() {
        System.Web.UI.WebControls.CheckBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.CheckBox();
        base.ActiveCheck = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "ActiveCheck";
        @__ctrl.Visible = false;
        return @__ctrl;
    }
    /// <summary>
    /// Styles the roles grid's header in place. The object passed in is the grid's own HeaderStyle,
    /// so nothing needs to be returned.
    /// </summary>
    private void @__BuildControl__control3(System.Web.UI.WebControls.TableItemStyle @__ctrl) {
        @__ctrl.Font.Bold = true;
        @__ctrl.BackColor = System.Drawing.Color.@Gainsboro;
    }
    /// <summary>
    /// Builds the display-mode Label for one roles-grid row. The template calls this once for each
    /// row it instantiates, so every row gets its own Label with ID "Label1", and the DataGridItem
    /// naming container keeps those IDs apart.
    /// </summary>
    private System.Web.UI.WebControls.Label @__BuildControl__control7() {
        System.Web.UI.WebControls.Label @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Label();
        // Sets this page as the template control of the label, since the label is created by a
        // template builder rather than directly under the page.
        @__ctrl.TemplateControl = this;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "Label1";
        // Text is filled during DataBind rather than here, because the row's data item exists only
        // once the grid binds.
        @__ctrl.DataBinding += new System.EventHandler(this.@__DataBinding__control7);
        return @__ctrl;
    }
    /// <summary>
    /// Reads the whole data item of the containing grid row and converts it to text using the
    /// current culture. For example, binding two strings such as "Admin" and "Editors" gives two
    /// rows showing those names. A null item yields an empty string. A sender that is not inside a
    /// DataGridItem fails the cast.
    /// </summary>
    public void @__DataBinding__control7(object sender, System.EventArgs e) {
        System.Web.UI.WebControls.Label t;
        t = ((System.Web.UI.WebControls.Label)(sender));
        System.Web.UI.WebControls.DataGridItem container;
        container = ((System.Web.UI.WebControls.DataGridItem)(t.BindingContainer));
        t.Text = System.Convert.ToString(System.Web.UI.DataBinder.Eval(container, "DataItem"), System.Globalization.CultureInfo.CurrentCulture);
    }
    /// <summary>
    /// The item-template body: the label between two whitespace literals, added to the container
    /// that the grid supplies for each row.
    /// </summary>
    private void @__BuildControl__control6(System.Web.UI.Control @__ctrl) {
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControl__control7();
        @__parser.AddParsedSubObject(@__ctrl2);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
    }
    /// <summary>
    /// Edit-mode TextBox for a roles row, created fresh each time the edit template is
    /// instantiated.
    /// </summary>
    private System.Web.UI.WebControls.TextBox @__BuildControl__control9() {
        System.Web.UI.WebControls.TextBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.TextBox();
        @__ctrl.TemplateControl = this;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "TextBox1";
        @__ctrl.DataBinding += new System.EventHandler(this.@__DataBinding__control9);
        return @__ctrl;
    }
    /// <summary>
    /// Unlike the display handler, this evaluates the path DataItem.Item, meaning the property
    /// named Item on the row's data item. The edit box fills only when the bound items expose such
    /// a property; DataBinder.Eval throws if it is missing.
    /// </summary>
    public void @__DataBinding__control9(object sender, System.EventArgs e) {
        System.Web.UI.WebControls.TextBox t;
        t = ((System.Web.UI.WebControls.TextBox)(sender));
        System.Web.UI.WebControls.DataGridItem container;
        container = ((System.Web.UI.WebControls.DataGridItem)(t.BindingContainer));
        t.Text = System.Convert.ToString(System.Web.UI.DataBinder.Eval(container, "DataItem.Item"), System.Globalization.CultureInfo.CurrentCulture);
    }
    private void @__BuildControl__control8(System.Web.UI.Control @__ctrl) {
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.TextBox @__ctrl2 = this.@__BuildControl__control9();
        @__parser.AddParsedSubObject(@__ctrl2);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
    }
    /// <summary>
    /// The single roles column. ItemTemplate renders normal rows and EditItemTemplate renders the
    /// row at the grid's EditItemIndex. Each CompiledTemplateBuilder calls its build method every
    /// time a row is instantiated.
    /// </summary>
    private System.Web.UI.WebControls.TemplateColumn @__BuildControl__control5() {
        System.Web.UI.WebControls.TemplateColumn @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.TemplateColumn();
        @__ctrl.ItemTemplate = new System.Web.UI.CompiledTemplateBuilder(this.@__BuildControl__control6);
        @__ctrl.EditItemTemplate = new System.Web.UI.CompiledTemplateBuilder(this.@__BuildControl__control8);
        @__ctrl.HeaderText = "Role Name";
        return @__ctrl;
    }
    private void @__BuildControl__control4(System.Web.UI.WebControls.DataGridColumnCollection @__ctrl) {
        System.Web.UI.WebControls.TemplateColumn @__ctrl2 = this.@__BuildControl__control5();
        @__ctrl.Add(@__ctrl2);
    }
    /// <summary>
    /// AutoGenerateColumns is off, so only the Role Name column appears, whatever fields the bound
    /// items carry. The grid is fixed at 500 pixels wide.
    /// </summary>
    private System.Web.UI.WebControls.DataGrid @__BuildControldgRoles() {
        System.Web.UI.WebControls.DataGrid @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.DataGrid();
        base.dgRoles = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "dgRoles";
        @__ctrl.Font.Size = System.Web.UI.WebControls.FontUnit.@XSmall;
        @__ctrl.Font.Names = new string[] {
                "Verdana"};
        @__ctrl.AutoGenerateColumns = false;
        @__ctrl.Width = new System.Web.UI.WebControls.Unit(500, System.Web.UI.WebControls.UnitType.@Pixel);
        // The header style and the columns are filled through the grid's own collection objects,
        // after its simple properties are set.
        this.@__BuildControl__control3(@__ctrl.HeaderStyle);
        this.@__BuildControl__control4(@__ctrl.Columns);
        return @__ctrl;
    }
    /// <summary>
    /// A separate copy of the same bold, Gainsboro header settings, so editing one grid's header
    /// style leaves the other grid unchanged.
    /// </summary>
    private void @__BuildControl__control10(System.Web.UI.WebControls.TableItemStyle @__ctrl) {
        @__ctrl.Font.Bold = true;
        @__ctrl.BackColor = System.Drawing.Color.@Gainsboro;
    }
    /// <summary>
    /// Binds to a field named Name. Each item bound to dgProperties must expose both Name and
    /// Value, or binding fails. For example, an item with Name "Theme" and Value "Blue" renders a
    /// row showing Theme and Blue.
    /// </summary>
    private System.Web.UI.WebControls.BoundColumn @__BuildControl__control12() {
        System.Web.UI.WebControls.BoundColumn @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.BoundColumn();
        @__ctrl.DataField = "Name";
        @__ctrl.HeaderText = "Property Name";
        return @__ctrl;
    }
    private System.Web.UI.WebControls.BoundColumn @__BuildControl__control13() {
        System.Web.UI.WebControls.BoundColumn @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.BoundColumn();
        @__ctrl.DataField = "Value";
        @__ctrl.HeaderText = "Property Value";
        return @__ctrl;
    }
    /// <summary>
    /// The order of additions sets the column order: name first, then value.
    /// </summary>
    private void @__BuildControl__control11(System.Web.UI.WebControls.DataGridColumnCollection @__ctrl) {
        System.Web.UI.WebControls.BoundColumn @__ctrl2 = this.@__BuildControl__control12();
        @__ctrl.Add(@__ctrl2);
        System.Web.UI.WebControls.BoundColumn @__ctrl3 = this.@__BuildControl__control13();
        @__ctrl.Add(@__ctrl3);
    }
    /// <summary>
    /// Same shape as dgRoles, but with two bound columns instead of a template column. It also has
    /// no edit template, so its rows are display-only.
    /// </summary>
    private System.Web.UI.WebControls.DataGrid @__BuildControldgProperties() {
        System.Web.UI.WebControls.DataGrid @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.DataGrid();
        base.dgProperties = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "dgProperties";
        @__ctrl.Font.Size = System.Web.UI.WebControls.FontUnit.@XSmall;
        @__ctrl.Font.Names = new string[] {
                "Verdana"};
        @__ctrl.AutoGenerateColumns = false;
        @__ctrl.Width = new System.Web.UI.WebControls.Unit(500, System.Web.UI.WebControls.UnitType.@Pixel);
        this.@__BuildControl__control10(@__ctrl.HeaderStyle);
        this.@__BuildControl__control11(@__ctrl.Columns);
        return @__ctrl;
    }
    /// <summary>
    /// A read-only view that places the roles grid and the properties grid between caption
    /// literals. Hiding the panel hides both grids and their captions together.
    /// </summary>
    private System.Web.UI.WebControls.Panel @__BuildControlViewRolePanel() {
        System.Web.UI.WebControls.Panel @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.Panel();
        base.ViewRolePanel = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "ViewRolePanel";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Roles<BR>\r\n"));
        System.Web.UI.WebControls.DataGrid @__ctrl2 = this.@__BuildControldgRoles();
        @__parser.AddParsedSubObject(@__ctrl2);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR><BR>Properties<BR>\r\n"));
        System.Web.UI.WebControls.DataGrid @__ctrl3 = this.@__BuildControldgProperties();
        @__parser.AddParsedSubObject(@__ctrl3);
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control17() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<STRONG><FONT size=\"2\">Roles</FONT></STRONG>"));
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control18() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control19() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        return @__ctrl;
    }
    /// <summary>
    /// The first row of RoleTable: a bold "Roles" caption followed by two empty cells, so every row
    /// keeps three columns.
    /// </summary>
    private void @__BuildControl__control16(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl2 = this.@__BuildControl__control17();
        @__ctrl.Add(@__ctrl2);
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl3 = this.@__BuildControl__control18();
        @__ctrl.Add(@__ctrl3);
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl4 = this.@__BuildControl__control19();
        @__ctrl.Add(@__ctrl4);
    }
    private System.Web.UI.HtmlControls.HtmlTableRow @__BuildControl__control15() {
        System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
        this.@__BuildControl__control16(@__ctrl.Cells);
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control22() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<FONT size=\"2\">Available</FONT>"));
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control23() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        // The middle caption cell holds only an empty font element, leaving the column above the
        // buttons blank.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<FONT size=\"2\"></FONT>"));
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control24() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<FONT size=\"2\">Selected</FONT>"));
        return @__ctrl;
    }
    /// <summary>
    /// The second row labels the columns: "Available" over the left list, a blank over the buttons,
    /// and "Selected" over the right list.
    /// </summary>
    private void @__BuildControl__control21(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl2 = this.@__BuildControl__control22();
        @__ctrl.Add(@__ctrl2);
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl3 = this.@__BuildControl__control23();
        @__ctrl.Add(@__ctrl3);
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl4 = this.@__BuildControl__control24();
        @__ctrl.Add(@__ctrl4);
    }
    private System.Web.UI.HtmlControls.HtmlTableRow @__BuildControl__control20() {
        System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
        this.@__BuildControl__control21(@__ctrl.Cells);
        return @__ctrl;
    }
    /// <summary>
    /// Left list of the picker, 250 pixels wide. Its items are not set here, so it starts empty.
    /// </summary>
    private System.Web.UI.WebControls.ListBox @__BuildControlAvailableRoles() {
        System.Web.UI.WebControls.ListBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ListBox();
        base.AvailableRoles = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "AvailableRoles";
        @__ctrl.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.@Pixel);
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control27() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ListBox @__ctrl2 = this.@__BuildControlAvailableRoles();
        @__parser.AddParsedSubObject(@__ctrl2);
        return @__ctrl;
    }
    /// <summary>
    /// The select and deselect buttons sit centred in the middle cell, separated by a line break.
    /// Neither has a click handler attached in this class.
    /// </summary>
    private System.Web.UI.WebControls.ImageButton @__BuildControlSelectButton() {
        System.Web.UI.WebControls.ImageButton @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ImageButton();
        base.SelectButton = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "SelectButton";
        @__ctrl.ImageUrl = "images/select-button.png";
        return @__ctrl;
    }
    private System.Web.UI.WebControls.ImageButton @__BuildControlDeselectButton() {
        System.Web.UI.WebControls.ImageButton @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ImageButton();
        base.DeselectButton = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "DeselectButton";
        @__ctrl.ImageUrl = "images/deselect-button.png";
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control28() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t<P align=\"center\">\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ImageButton @__ctrl2 = this.@__BuildControlSelectButton();
        @__parser.AddParsedSubObject(@__ctrl2);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ImageButton @__ctrl3 = this.@__BuildControlDeselectButton();
        @__parser.AddParsedSubObject(@__ctrl3);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</P>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        return @__ctrl;
    }
    /// <summary>
    /// Right list of the picker, matching AvailableRoles at 250 pixels. It also starts with no
    /// items.
    /// </summary>
    private System.Web.UI.WebControls.ListBox @__BuildControlSelectedRoles() {
        System.Web.UI.WebControls.ListBox @__ctrl;
        @__ctrl = new System.Web.UI.WebControls.ListBox();
        base.SelectedRoles = @__ctrl;
        @__ctrl.ApplyStyleSheetSkin(this);
        @__ctrl.ID = "SelectedRoles";
        @__ctrl.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.@Pixel);
        return @__ctrl;
    }
    private System.Web.UI.HtmlControls.HtmlTableCell @__BuildControl__control29() {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("TD");
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ListBox @__ctrl2 = this.@__BuildControlSelectedRoles();
        @__parser.AddParsedSubObject(@__ctrl2);
        return @__ctrl;
    }
    /// <summary>
    /// The third row holds, from left to right, the available list, the button cell and the
    /// selected list, lining up with the captions in the row above.
    /// </summary>
    private void @__BuildControl__control26(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl2 = this.@__BuildControl__control27();
        @__ctrl.Add(@__ctrl2);
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl3 = this.@__BuildControl__control28();
        @__ctrl.Add(@__ctrl3);
        System.Web.UI.HtmlControls.HtmlTableCell @__ctrl4 = this.@__BuildControl__control29();
        @__ctrl.Add(@__ctrl4);
    }
    private System.Web.UI.HtmlControls.HtmlTableRow @__BuildControl__control25() {
        System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
        this.@__BuildControl__control26(@__ctrl.Cells);
        return @__ctrl;
    }
    /// <summary>
    /// The rows are added as caption row, label row and list row, so the table has exactly these
    /// three rows.
    /// </summary>
    private void @__BuildControl__control14(System.Web.UI.HtmlControls.HtmlTableRowCollection @__ctrl) {
        System.Web.UI.HtmlControls.HtmlTableRow @__ctrl2 = this.@__BuildControl__control15();
        @__ctrl.Add(@__ctrl2);
        System.Web.UI.HtmlControls.HtmlTableRow @__ctrl3 = this.@__BuildControl__control20();
        @__ctrl.Add(@__ctrl3);
        System.Web.UI.HtmlControls.HtmlTableRow @__ctrl4 = this.@__BuildControl__control25();
        @__ctrl.Add(@__ctrl4);
    }
    /// <summary>
    /// A plain HTML table reachable from code through RoleTable; setting its Visible hides the
    /// whole three-row picker. Unlike the web controls here, no skin is applied to it.
    /// </summary>
    private System.Web.UI.HtmlControls.HtmlTable @__BuildControlRoleTable() {
        System.Web.UI.HtmlControls.HtmlTable @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlTable();
        base.RoleTable = @__ctrl;
        @__ctrl.ID = "RoleTable";
        // The width is given twice: in the inline style, together with a 114px height, and as the
        // width attribute. Both appear in the rendered tag.
        @__ctrl.Attributes["style"] = "WIDTH: 585px; HEIGHT: 114px";
        @__ctrl.CellSpacing = 1;
        @__ctrl.CellPadding = 1;
        @__ctrl.Width = "585";
        @__ctrl.Border = 0;
        this.@__BuildControl__control14(@__ctrl.Rows);
        return @__ctrl;
    }
    /// <summary>
    /// The single server form, posting back, that holds every input control on the page. Its
    /// children are appended in render order with literal markup between them, so moving a control
    /// also means moving the literals around it.
    /// </summary>
    private System.Web.UI.HtmlControls.HtmlForm @__BuildControl__control2() {
        System.Web.UI.HtmlControls.HtmlForm @__ctrl;
        @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
        @__ctrl.Method = "post";
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t"));
        header_ascx @__ctrl2 = this.@__BuildControlHeader1();
        @__parser.AddParsedSubObject(@__ctrl2);
        // Takes a block of static markup from the page's string resource instead of a string
        // constant. This works only after SetStringResourcePointer has run in FrameworkInitialize,
        // and the arguments must stay in step with that resource.
        @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(3743, 327, true));
        System.Web.UI.WebControls.Image @__ctrl3 = this.@__BuildControlAppImage();
        @__parser.AddParsedSubObject(@__ctrl3);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<FONT face=\"Times New Roman\" size=\"5\">\r\n\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl4 = this.@__BuildControlUserLabel();
        @__parser.AddParsedSubObject(@__ctrl4);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t<HR width=\"100%\" SIZE=\"1\">\r\n\t\t\t\t\t\t\t\t\t<FONT face=\"Verdana\" size=\"2\">\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ImageButton @__ctrl5 = this.@__BuildControlEditButton();
        @__parser.AddParsedSubObject(@__ctrl5);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ImageButton @__ctrl6 = this.@__BuildControlDeleteButton();
        @__parser.AddParsedSubObject(@__ctrl6);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ImageButton @__ctrl7 = this.@__BuildControlSaveButton();
        @__parser.AddParsedSubObject(@__ctrl7);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.ImageButton @__ctrl8 = this.@__BuildControlCancelButton();
        @__parser.AddParsedSubObject(@__ctrl8);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl9 = this.@__BuildControlDeleteExplainLabel();
        @__parser.AddParsedSubObject(@__ctrl9);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl10 = this.@__BuildControlReadonlyExplainLabel();
        @__parser.AddParsedSubObject(@__ctrl10);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t\t<BR>\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Panel @__ctrl11 = this.@__BuildControlUsernamePanel();
        @__parser.AddParsedSubObject(@__ctrl11);
        // The "Full Name:" caption is a literal outside any panel. It stays visible even when both
        // the full name label and its box are hidden.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Full Name:\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl12 = this.@__BuildControlFullNameLabel();
        @__parser.AddParsedSubObject(@__ctrl12);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.TextBox @__ctrl13 = this.@__BuildControlFullNameBox();
        @__parser.AddParsedSubObject(@__ctrl13);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t\t<FONT face=\"Verdana\" size=\"2\">Email Address:\r\n" +
                    "\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl14 = this.@__BuildControlEmailLabel();
        @__parser.AddParsedSubObject(@__ctrl14);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.TextBox @__ctrl15 = this.@__BuildControlEmailBox();
        @__parser.AddParsedSubObject(@__ctrl15);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t\t\t<FONT face=\"Verdana\" size=\"2\">Active:\r\n\t\t\t\t" +
                    "\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Label @__ctrl16 = this.@__BuildControlActiveLabel();
        @__parser.AddParsedSubObject(@__ctrl16);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.CheckBox @__ctrl17 = this.@__BuildControlActiveCheck();
        @__parser.AddParsedSubObject(@__ctrl17);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<BR>\r\n\t\t\t\t\t\t\t\t\t\t\t\t<BR>\r\n\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.WebControls.Panel @__ctrl18 = this.@__BuildControlViewRolePanel();
        @__parser.AddParsedSubObject(@__ctrl18);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t"));
        System.Web.UI.HtmlControls.HtmlTable @__ctrl19 = this.@__BuildControlRoleTable();
        @__parser.AddParsedSubObject(@__ctrl19);
        // Closes the font elements opened for the field lines, and the cell, row and table that
        // wrap the form content. Any edit to the markup above has to keep these closing tags
        // matched.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t\t\t\t<BR>\r\n\t\t\t\t\t\t\t\t\t\t\t\t<BR>\r\n\t\t\t\t\t\t\t\t\t\t\t" +
                    "</FONT>\r\n\t\t\t\t\t\t\t\t\t\t\t<P></P>\r\n\t\t\t\t\t\t\t\t\t\t</FONT></FONT></F" +
                    "ONT></FONT>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t</TR>\r\n\t\t\t</TABLE>\r\n\t\t"));
        return @__ctrl;
    }
    /// <summary>
    /// Calls InitializeCulture before any control exists, so the culture is set first. Then the
    /// page receives three children in order: leading markup from the resource, the form, and the
    /// closing body and html tags.
    /// </summary>
    private void @__BuildControlTree(user_aspx @__ctrl) {
        @__ctrl.InitializeCulture();
        System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
        @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(4070, 483, true));
        System.Web.UI.HtmlControls.HtmlForm @__ctrl2 = this.@__BuildControl__control2();
        @__parser.AddParsedSubObject(@__ctrl2);
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t</body>\r\n</HTML>\r\n"));
    }
    protected override void FrameworkInitialize() {
        base.FrameworkInitialize();
        // The resource pointer must be set before the tree builder runs, because
        // CreateResourceBasedLiteralControl reads from it. The base initialization runs before
        // either step.
        this.SetStringResourcePointer(user_aspx.@__stringResource, 0);
        this.@__BuildControlTree(this);
        // Attaches the shared dependency list built in the constructor to this instance.
        this.AddWrappedFileDependencies(user_aspx.@__fileDependencies);
        // Turns on request validation last. Later reads of form, query string and cookie values
        // are then checked, and input that looks like markup raises
        // HttpRequestValidationException.
        this.Request.ValidateInput();
    }
    /// <summary>
    /// Returns a constant, the same for every instance and every request.
    /// </summary>
    public override int GetTypeHashCode() {
        return -908187289;
    }
    /// <summary>
    /// Adds nothing to the base page's processing. This is the IHttpHandler entry point the runtime
    /// calls for each request.
    /// </summary>
    public override void ProcessRequest(System.Web.HttpContext context) {
        base.ProcessRequest(context);
    }
}
}
