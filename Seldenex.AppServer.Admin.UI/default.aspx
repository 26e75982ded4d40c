<%@ Register TagPrefix="uc1" Namespace="ASP" Assembly="Seldenex.AppServer.Admin.UI" %>
<%@ Page language="c#" AutoEventWireup="true" Inherits="Seldenex.AppServer.Admin.UI.summary" %>
<HTML>
	<body>
		<form method="post" runat="server">
			<P><uc1:header_ascx id="Header1" runat="server" PageType="home"></uc1:header_ascx>
				<TABLE>
					<TR>
						<TD>
							<asp:DataGrid id="DataGrid1" runat="server" CellPadding="3" BorderColor="#CCCCCC" Width="576px"
								BorderWidth="1px" BorderStyle="None" AutoGenerateColumns="False" BackColor="White">
								<FooterStyle ForeColor="#000066" BackColor="White"></FooterStyle>
								<SelectedItemStyle Font-Bold="True" ForeColor="White" BackColor="#669999"></SelectedItemStyle>
								<ItemStyle ForeColor="#000066"></ItemStyle>
								<HeaderStyle Font-Bold="True" ForeColor="White" BackColor="#006699"></HeaderStyle>
								<Columns>
									<asp:TemplateColumn HeaderText="Node">
										<HeaderStyle Width="100px"></HeaderStyle>
										<ItemTemplate>
											<asp:HyperLink runat="server" Text='<%# DataBinder.Eval(Container, "DataItem.MachineName") %>' NavigateUrl='<%# "node.aspx?node=" + DataBinder.Eval(Container, "DataItem.MachineName") + "&instance=" + DataBinder.Eval(Container, "DataItem.InstanceName") %>'>
											</asp:HyperLink>
										</ItemTemplate>
									</asp:TemplateColumn>
									<asp:BoundColumn DataField="InstanceName" HeaderText="Instance"></asp:BoundColumn>
									<asp:BoundColumn DataField="Addr" HeaderText="Address">
										<HeaderStyle Width="100px"></HeaderStyle>
									</asp:BoundColumn>
									<asp:BoundColumn DataField="PerfRating" HeaderText="Rating">
										<HeaderStyle Width="20px"></HeaderStyle>
										<ItemStyle HorizontalAlign="Right"></ItemStyle>
									</asp:BoundColumn>
								</Columns>
								<PagerStyle HorizontalAlign="Left" ForeColor="#000066" BackColor="White" Mode="NumericPages"></PagerStyle>
							</asp:DataGrid>
							<P>
								<asp:LinkButton id="ManageUsersLink" runat="server" OnClick="ManageUsersLink_Click">Manage Users...</asp:LinkButton><BR>
								<BR>
							</P>
						</TD>
					</TR>
					<TR>
					</TR>
				</TABLE>
			</P>
			<P>
				<BR>
				<BR>
				&nbsp;
			</P>
			<BR>
		</form>
	</body>
</HTML>
