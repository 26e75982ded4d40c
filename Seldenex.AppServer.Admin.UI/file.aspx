<%@ Page Language="C#" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="Seldenex.AppServer" %>
<%@ Import Namespace="Seldenex.AppServer.Admin.UI" %>
<script runat="server">
	// Sends a file of one of the server's applications, named by its full path, with its mime type.
	protected void Page_Load(object sender, EventArgs e)
	{
		FileInfo file = new FileInfo(Request["name"]);
		bool found = false;
		foreach (ApplicationBase app in Tools.GetApplicationServer().Applications)
			found |= file.FullName.StartsWith(app.BaseDirectory + Path.DirectorySeparatorChar);
		if (!found || !file.Exists)
			throw new HttpException(404, "No such application file: " + Request["name"]);

		Response.ContentType = Tools.LookupMimeType(file);
		Response.AddHeader("Content-Disposition", "attachment; filename=" + file.Name);
		Response.WriteFile(file.FullName);
		Response.End();
	}
</script>
