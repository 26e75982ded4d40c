<%@ Page language="c#" Inherits="Seldenex.AppServer.Admin.UI.node" %>
<%@ Register TagPrefix="UC" Namespace="ASP" Assembly="Seldenex.AppServer.Admin.UI" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<head>
		<title>Seldenex Advanced Computing Company - Administration Interface</title>
		<meta content="Microsoft Visual Studio 7.0" name=GENERATOR>
		<meta content=C# name=CODE_LANGUAGE>
		<meta content=JavaScript name=vs_defaultClientScript>
		<meta content=http://schemas.microsoft.com/intellisense/ie5 name=vs_targetSchema>
		<link rel="stylesheet" href="admin.css">
	</head>
	<body>
		<FORM id="Form1" method="post" runat="server">
			<P>
				<UC:header_ascx id="Header1" runat="server" PageType="node"></UC:header_ascx></P>
			<P><asp:datagrid id="AppGrid" runat="server" Width="500px" DESIGNTIMEDRAGDROP="19" Font-Names="Verdana"
					AutoGenerateColumns="False">
					<HeaderStyle Font-Bold="True" BackColor="Gainsboro"></HeaderStyle>
					<Columns>
						<asp:BoundColumn Visible="False" DataField="Type" HeaderText="Type"></asp:BoundColumn>
						<asp:TemplateColumn>
							<HeaderStyle Width="5px"></HeaderStyle>
							<ItemTemplate>
								<asp:Image ImageUrl='<%# "images/" + DataBinder.Eval(Container, "DataItem.Type").ToString().ToLower() + ".png"%>' Runat="server">
								</asp:Image>
							</ItemTemplate>
						</asp:TemplateColumn>
						<asp:HyperLinkColumn Text="Application" HeaderText="Name" DataNavigateUrlField="Name" DataNavigateUrlFormatString="app.aspx?name={0}"
							DataTextField="Name">
							<HeaderStyle Width="250px"></HeaderStyle>
						</asp:HyperLinkColumn>
						<asp:TemplateColumn HeaderText="Status">
							<HeaderStyle Width="125px"></HeaderStyle>
							<ItemTemplate>
								<asp:Label ID="Label1" Runat=server Text='<%#ConvertStatus(((bool) (DataBinder.Eval(Container, "DataItem.Loaded")))) %>'>
								</asp:Label>
							</ItemTemplate>
						</asp:TemplateColumn>
						<asp:BoundColumn DataField="Type" HeaderText="Type">
							<HeaderStyle Width="200px"></HeaderStyle>
						</asp:BoundColumn>
					</Columns>
				</asp:datagrid><asp:label id="NotConfiguredLabel" runat="server" Visible="False"><br>Sample collection is not configured for this node.</asp:label><br>
				<img id="graphImage" src='nodegraph.axd' runat="server">
				<br>
				<br>
				<asp:datagrid id="DataGrid1" runat="server" Width="392px" AutoGenerateColumns="False" BorderStyle="None"
					ShowHeader="False" BorderWidth="1px" BorderColor="#CCCCCC" BackColor="White" CellPadding="3">
					<SelectedItemStyle Font-Bold="True" ForeColor="White" BackColor="#669999"></SelectedItemStyle>
					<ItemStyle ForeColor="#000066"></ItemStyle>
					<HeaderStyle Font-Bold="True" ForeColor="White" BackColor="#006699"></HeaderStyle>
					<PagerStyle HorizontalAlign="Left" ForeColor="#000066" BackColor="White" Mode="NumericPages"></PagerStyle>
					<FooterStyle ForeColor="#000066" BackColor="White"></FooterStyle>
					<Columns>
						<asp:TemplateColumn>
							<ItemTemplate>
								<asp:Label ID="Label1" Runat=server Text='<%#DataBinder.Eval(Container, "DataItem.Name") %>'>
								</asp:Label>
							</ItemTemplate>
						</asp:TemplateColumn>
						<asp:TemplateColumn>
							<ItemTemplate>
								<asp:Label ID="Label2" Runat=server Text='<%#DataBinder.Eval(Container, "DataItem.Value") %>'>
								</asp:Label>
							</ItemTemplate>
						</asp:TemplateColumn>
					</Columns>
				</asp:datagrid>
				</FONT></FONT></FONT></TD></TR></TABLE>
				<P>&nbsp;</P>
		</FORM>
	</body>
</HTML>
