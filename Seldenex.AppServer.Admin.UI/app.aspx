<%@ Page language="c#" Codebehind="app.aspx.cs" AutoEventWireup="True" Inherits="Seldenex.AppServer.Admin.UI.appadmin" %>
<%@ Register TagPrefix="uc1" Namespace="ASP" Assembly="Seldenex.AppServer.Admin.UI" %>
<HTML>
	<HEAD>
		<title>Application - Seldenex</title>
		<meta content="Microsoft Visual Studio .NET 7.1" name="GENERATOR">
		<meta content="C#" name="CODE_LANGUAGE">
		<meta content="JavaScript" name="vs_defaultClientScript">
		<meta content="http://schemas.microsoft.com/intellisense/ie5" name="vs_targetSchema">
		<LINK href="main.css" type="text/css" rel="stylesheet">
	</HEAD>
	<body MS_POSITIONING="GridLayout">
		<form id="AppForm" method="post" runat="server">
			<P><uc1:header_ascx id="Header1" runat="server" PageType="node" PageTitle="Application"></uc1:header_ascx></P>
			<P></P>
			<P>
				<TABLE id="Table4" cellSpacing="1" cellPadding="1" width="100%" border="0">
					<TR>
						<TD>
							<H1><asp:image id="AppImage" runat="server" ImageAlign="Left"></asp:image><asp:label id="AppLabel" runat="server" CssClass="TitleText">Label</asp:label></H1>
							<asp:label id="AppTypeLabel" runat="server">AppTypeLabel</asp:label><asp:literal id="Literal1" runat="server"></asp:literal></TD>
					</TR>
				</TABLE>
			<P><asp:panel id="NoticePanel" runat="server" BorderWidth="1px" BorderStyle="Solid" BorderColor="#404040"
					Height="19px" Width="680px" Visible="False"><IMG src="images/light-blub-small.png" align="absMiddle" border="0"> 
<asp:label id="NoticeLabel" runat="server" Font-Size="X-Small" Font-Names="Verdana" ForeColor="Black">Label</asp:label>&nbsp;</asp:panel></P>
			<P></P>
			<P></P>
			<P><asp:panel id="ButtonPanel" runat="server" Height="24px" Width="274px">
					<asp:ImageButton id="UnloadBtn" runat="server" ImageUrl="images/unload-button.png"></asp:ImageButton>
					<asp:ImageButton id="ReloadBtn" runat="server" ImageUrl="images/reload-button.png"></asp:ImageButton>
                <asp:ImageButton id="DeleteButton" onclick="DeleteButton_Click" runat="server" ImageUrl="images/delete-button.png"></asp:ImageButton><BR>
				</asp:panel></P>
			<P>
				<TABLE id="Table1" style="WIDTH: 672px" cellSpacing="0" cellPadding="2" width="672" border="0" runat="server">
					<TR>
						<TD class="Tab" style="HEIGHT: 14px" bgColor="#eee8aa"><asp:LinkButton id="DetailsLink" onclick="DetailsLink_Click" runat="server">Details</asp:LinkButton></TD>
						<TD class="Tab" style="HEIGHT: 14px" bgColor="#fffaf0"><asp:linkbutton id="ViewFilesLink" onclick="ViewFilesLink_Click" runat="server">Files</asp:linkbutton></TD>
						<TD class="Tab" style="HEIGHT: 14px" bgColor="#fffaf0"><asp:linkbutton id="ViewAssembliesLink" onclick="ViewAssembliesLink_Click" runat="server"> Assemblies</asp:linkbutton></TD>
						<TD class="Tab" style="HEIGHT: 14px" bgColor="floralwhite"><asp:linkbutton id="ViewLogLink" onclick="ViewLogLink_Click" runat="server">View Log</asp:linkbutton></TD>
						<TD class="Tab" style="HEIGHT: 14px" bgColor="floralwhite"><asp:linkbutton id="ViewSessionsLink" onclick="ViewSessionsLink_Click" runat="server">Sessions</asp:linkbutton></TD>
						<TD style="FONT-SIZE: x-small; BORDER-LEFT: gray 1px solid; BORDER-BOTTOM: black 1px solid; FONT-FAMILY: verdana; HEIGHT: 14px" bgColor="#ffffff">&nbsp;</TD>
					</TR>
				</TABLE>
				<TABLE id="Table2" style="WIDTH: 672px; HEIGHT: 492px" cellSpacing="0" cellPadding="2" width="672" border="0" runat="server">
					<TR>
						<td style="BORDER-RIGHT: black 1px solid; BORDER-TOP: gray 1px solid; BORDER-LEFT: black 1px solid; BORDER-BOTTOM: black 1px solid"
							vAlign="top" colSpan="5"><asp:DataGrid id="dgAssemblies" runat="server" Width="500px" AutoGenerateColumns="False"
								Font-Names="Verdana" Font-Size="X-Small">
								<HeaderStyle Font-Bold="True" BackColor="Gainsboro"></HeaderStyle>
								<Columns>
									<asp:BoundColumn DataField="FullName" HeaderText="Assembly"></asp:BoundColumn>
								</Columns>
							</asp:DataGrid><asp:DataGrid id="dgViewLog" runat="server" Width="500px" Font-Names="Verdana" Font-Size="X-Small" DataSource="<%# LogDataView %>">
								<HeaderStyle Font-Bold="True" BackColor="Gainsboro"></HeaderStyle>
							</asp:DataGrid><asp:DataGrid id="dgSessions" runat="server" Width="500px" Font-Names="Verdana" Font-Size="X-Small">
								<HeaderStyle Font-Bold="True" BackColor="Gainsboro"></HeaderStyle>
							</asp:DataGrid><asp:panel id="DetailsPanel" runat="server">
								<asp:Panel id="WebApplicationPanel" runat="server">
									<P><STRONG>Web Application Configuration</STRONG><BR>
										&nbsp;Base Directory:
										<asp:Label id="WebBaseDirLabel" runat="server">Label</asp:Label><BR>
										&nbsp;Virtual Directory:
										<asp:Label id="WebVirtDirLabel" runat="server">Label</asp:Label><BR>
										&nbsp;Port:
										<asp:Label id="WebPortLabel" runat="server">Label</asp:Label></P>
								</asp:Panel>
								<asp:Panel id="FTPApplicationPanel" runat="server">
									<P></P>
									<P><STRONG>FTP Application Configuration</STRONG><BR>
										&nbsp;Base Directory:
										<asp:Label id="FTPBaseDirLabel" runat="server">Label</asp:Label><BR>
										&nbsp;Port:
										<asp:Label id="FTPPortLabel" runat="server">Label</asp:Label></P>
								</asp:Panel>
								<asp:Panel id="RemotingApplicationPanel" runat="server">
									<P></P>
									<P><STRONG>Remoting Application Configuration</STRONG><BR>
										&nbsp;Base Directory:
										<asp:Label id="RemoteBaseDirLabel" runat="server">Label</asp:Label><BR>
									</P>
								</asp:Panel>
							</asp:panel>
							<TABLE id="FileBrowserTable" style="WIDTH: 652px; HEIGHT: 490px" cellSpacing="1" cellPadding="1" width="652"
								border="0" runat="server">
								<TR>
									<TD style="BORDER-RIGHT: black 1px solid; WIDTH: 126px" vAlign="top" bgColor="whitesmoke"></TD>
									<TD vAlign="top"><STRONG>Files -
											<asp:Label id="SelectedDirLabel" runat="server">Label</asp:Label><BR>
											<asp:DataGrid id="FilesGrid" runat="server" Width="514px" AutoGenerateColumns="False">
												<HeaderStyle BackColor="Gainsboro"></HeaderStyle>
												<Columns>
													<asp:HyperLinkColumn Target="_blank" DataNavigateUrlField="FullName" DataNavigateUrlFormatString="file.aspx?name={0}"
														DataTextField="Name" HeaderText="Name"></asp:HyperLinkColumn>
													<asp:BoundColumn DataField="Length" HeaderText="Length">
														<HeaderStyle HorizontalAlign="Right"></HeaderStyle>
														<ItemStyle HorizontalAlign="Right"></ItemStyle>
													</asp:BoundColumn>
													<asp:BoundColumn DataField="LastWriteTime" HeaderText="Last Modified"></asp:BoundColumn>
												</Columns>
											</asp:DataGrid></STRONG></TD>
								</TR>
							</TABLE>
						</td>
					</TR>
				</TABLE>
		</form>
	</body>
</HTML>
