<%@ Page Language="C#" AutoEventWireup="true" Inherits="Seldenex.AppServer.Admin.UI.log" %>
<%@ Register TagPrefix="uc1" Namespace="ASP" Assembly="Seldenex.AppServer.Admin.UI" %>
<HTML>
	<HEAD>
		<title>Log - Application Server Administration</title>
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<uc1:header_ascx id="Header1" runat="server" PageType="log" PageTitle="Server Log"></uc1:header_ascx>
			<TABLE width="700" align="center">
				<TR>
					<TD>
						<asp:Button id="Button1" runat="server" Text="Refresh" OnClick="Button1_Click"></asp:Button>
						<asp:DataGrid id="LogGrid" runat="server" Width="700px" AllowPaging="True" PageSize="20" AutoGenerateColumns="False"
							Font-Names="Verdana" Font-Size="X-Small">
							<HeaderStyle Font-Bold="True" BackColor="Gainsboro"></HeaderStyle>
							<PagerStyle Mode="NumericPages"></PagerStyle>
							<Columns>
								<asp:BoundColumn DataField="timestamp" HeaderText="Time"></asp:BoundColumn>
								<asp:BoundColumn DataField="level" HeaderText="Level"></asp:BoundColumn>
								<asp:BoundColumn DataField="logger" HeaderText="Logger"></asp:BoundColumn>
								<asp:BoundColumn DataField="message" HeaderText="Message"></asp:BoundColumn>
							</Columns>
						</asp:DataGrid>
					</TD>
				</TR>
			</TABLE>
		</form>
	</body>
</HTML>
