<%@ Application Inherits="Seldenex.AppServer.Admin.UI.Global" %>
