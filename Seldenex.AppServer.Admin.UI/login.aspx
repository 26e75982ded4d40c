<%@ Page Language="C#" %>
<%@ Import Namespace="Seldenex.AppServer.Admin.UI" %>
<%@ Register TagPrefix="uc1" Namespace="ASP" Assembly="Seldenex.AppServer.Admin.UI" %>
<script runat="server">
	// Tools.Login connects to this site's server; forms authentication then knows the user.
	protected void LoginButton_Click(object sender, EventArgs e)
	{
		if (Tools.Login(UsernameBox.Text, PasswordBox.Text))
			FormsAuthentication.RedirectFromLoginPage(UsernameBox.Text, false);
		else
			ErrorLabel.Visible = true;
	}
</script>
<HTML>
	<HEAD>
		<title>Login - Application Server Administration</title>
	</HEAD>
	<body>
		<form id="LoginForm" method="post" runat="server">
			<uc1:header_ascx id="Header1" runat="server" PageType="login" PageTitle="Login"></uc1:header_ascx>
			<TABLE width="700" align="center">
				<TR>
					<TD><FONT face="Verdana" size="2">
						User name: <asp:TextBox id="UsernameBox" runat="server"></asp:TextBox><BR>
						Password: <asp:TextBox id="PasswordBox" runat="server" TextMode="Password"></asp:TextBox><BR>
						<asp:Button id="LoginButton" runat="server" Text="Login" OnClick="LoginButton_Click"></asp:Button><BR>
						<asp:Label id="ErrorLabel" runat="server" ForeColor="Red" Visible="False">Login failed: wrong user name or password.</asp:Label>
					</FONT></TD>
				</TR>
			</TABLE>
		</form>
	</body>
</HTML>
