<%@ Control Language="c#" Src="header.ascx.cs" Inherits="Seldenex.AppServer.Admin.UI.header" %>
<TABLE width="700" align="center">
	<TR>
		<TD bgColor="#000066" colSpan="3">
			<!-- spacer --></TD>
	</TR>
	<TR>
		<TD width="23" bgColor="iceblue"></TD>
		<TD style="width: 654px">
			<!-- contents -->
