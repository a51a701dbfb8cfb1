/*
 * Registers URL routing at startup. Handler requests ending in .axd are left to their handlers.
 * Every other path maps to controller/action/id, defaulting to Calendar and Index. For example,
 * "/" reaches CalendarController.Index and "/Calendar/Configure" reaches Configure.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace BiggieSmalls
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Calendar", action = "Index", id = "" }
            );
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
