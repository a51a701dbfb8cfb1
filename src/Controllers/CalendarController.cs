/*
 * Serves the calendar dashboard gadget. Each action reads the logged-in user's name, pairs it in
 * an ExchangeUserInfo with that user's stored Exchange settings from DSSHelper, and renders a
 * view. Configure opens the edit form from the gadget menu. Save stores the posted form and then
 * shows Index again.
 */
using System;
using System.Web.Mvc;
using EPiServer.Shell.Gadgets;
using EPiServer.Shell.UI.Views.Shared;
using EPiServer.Models.Exchange;
using EPiServer.Security;
using BiggieSmalls.Models;
using EPiServer.Shell.Web;

namespace BiggieSmalls.Controllers
{
    [Gadget]
    [ScriptResource("/Modules/BiggieSmalls/ExchangeTasks/swfobject.js")]
    public class CalendarController : Controller
    {
        // GET: /Calendar/
        public ActionResult Index()
        {
            string user = PrincipalInfo.Current.Name;
            var settingsObj = new ExchangeUserInfo();
            settingsObj.settings = DSSHelper.LoadSettings(user);
            settingsObj.uniqueID = user;
            return View("Index", settingsObj);
        }
        [GadgetAction(ActionType.Menu, TextResourceKey = "Edit", ResourceType = typeof(SharedResources))]
        public ActionResult Configure()
        {
            string user = PrincipalInfo.Current.Name;
            var settingsObj = new ExchangeUserInfo();
            settingsObj.settings = DSSHelper.LoadSettings(user);
            settingsObj.uniqueID = user;
            return View("Configure", settingsObj);
        }
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Save(Settings settings)
        {
            string user = PrincipalInfo.Current.Name;
            // The Id is copied from the user's stored record so the store updates that record
            // rather than adding another. The user name is then set from the principal, so any
            // name in the posted form is replaced.
            settings.Id = DSSHelper.LoadSettings(user).Id;
            settings.YourEpiUserName = PrincipalInfo.Current.Name;
            DSSHelper.Save(settings);
            var settingsObj = new ExchangeUserInfo();
            // DSSHelper.Save has already replaced MasterPassWord on this same object with its
            // encrypted Base64 form, so the view receives the encrypted value.
            settingsObj.settings = settings;
            settingsObj.uniqueID = user;
            return View("Index", settingsObj);
        }
    }
}
