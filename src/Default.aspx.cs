using System;

using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace BiggieSmalls
{
    public class _Default : Page
    {
        public void Page_Load(object sender, EventArgs e)
        {
            // Save incoming route data
            var suffix = Request.Path;

            // Rewrite to Calendar controller with default Index action
            HttpContext.Current.RewritePath(Request.ApplicationPath, false);
            IHttpHandler httpHandler = new MvcHttpHandler();
            httpHandler.ProcessRequest(HttpContext.Current);
            // Restore saved route data
            HttpContext.Current.RewritePath(suffix, false);
        }
    }
}
