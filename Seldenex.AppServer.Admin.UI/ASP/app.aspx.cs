namespace ASP
{
    using Seldenex;
    using Seldenex.AppServer;
    using Seldenex.AppServer.Admin;
    using Seldenex.AppServer.Admin.UI;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

}
