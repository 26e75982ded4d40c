<%@ Control language="c#" Codebehind="header.ascx.cs" AutoEventWireup="True" Inherits="Seldenex.AppServer.Admin.UI.header" %>

<IMG src="images/seldenex-logo.gif" border="0">&nbsp;<A href="http://sourceforge.net/donate/index.php?group_id=103037"><IMG src="images/donate_btn.gif" alt="Make a donation to help support the Seldenex project!" border="0"></A>
<asp:hyperlink id="HostHyp" NavigateUrl="host.aspx" runat="server" Text="Host" AccessKey="+" CssClass="MenuItem"></asp:hyperlink>&nbsp;
<asp:hyperlink id="AppsHyp" NavigateUrl="apps.aspx" runat="server" Text="Apps" CssClass="MenuItem"></asp:hyperlink>&nbsp;
<asp:hyperlink id="SessionsHyp" NavigateUrl="sessions.aspx" runat="server" Text="Sessions" CssClass="MenuItem"></asp:hyperlink>&nbsp;
<asp:hyperlink id="StatusHyp" NavigateUrl="status.aspx" runat="server" Text="Status" CssClass="MenuItem"></asp:hyperlink>&nbsp;&nbsp;
<asp:hyperlink id="ContextPathHyp" NavigateUrl="context.aspx" runat="server" Text="ContextPath" CssClass="MenuSelectedItem"></asp:hyperlink>&nbsp;
<asp:hyperlink id="ThreadPoolHyp" NavigateUrl="threadpool.aspx" runat="server" Text="ThreadPool" CssClass="MenuItem"></asp:hyperlink>&nbsp;
<asp:hyperlink id="CertsHyp" NavigateUrl="https://127.0.0.1:9443/certs.aspx" runat="server" Text="Certificates" CssClass="MenuItem"></asp:hyperlink>&nbsp;
<IMG src="images/astronaut-up-arrow.gif" border="0">&nbsp;<A class="MenuItem" href="#" onclick="javascript:document.location.href=window.document.referrer">Up</A>
<hr noshade="" color="black">
