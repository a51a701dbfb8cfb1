using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web;
using EPiServer.Templates.Plugins;
using BiggieSmalls.Models;
using System.Xml;
using System.Threading;
using System.Globalization;
using EPiServer.Models.Exchange;
using EPiServer.Security;

namespace BiggieSmalls.ExchangeTasks
{
    public class DataHandler : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string _user = Request["username"];
            if (!string.IsNullOrEmpty(_user) && _user == PrincipalInfo.Current.Name)
            {
                Settings st = DSSHelper.LoadSettings(_user);
                RenderCalendarData(st);
            }
        }
        private void RenderCalendarData(Settings settings)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE", false);
            Response.ContentType = "text/xml";
            XmlTextWriter xml = new XmlTextWriter(Response.OutputStream, System.Text.Encoding.UTF8);
            xml.WriteStartDocument();
            xml.WriteStartElement("data");
            DateTime today = DateTime.Now;
            string start = today.ToString("yyyy-MM-dd 00:00:01");
            string end = today.ToString("yyyy-MM-dd 23:59:59");
            List<Event> events = new List<Event>();
            events = SyncingExchange.GetCalendarEvents(settings.YourExchangeEmail, settings.MasterUserName, settings.MasterPassWord, settings.Domain, settings.Url);

            foreach (Event ev in events)
            {
                xml.WriteStartElement("booking");
                xml.WriteAttributeString("bgcolor", "faa61b");
                xml.WriteAttributeString("startdatetime", ev.start.ToString());
                xml.WriteAttributeString("enddatetime", ev.end.ToString());
                string text = string.Empty;
                text = text + ev.from + " ";
                text = text + ev.subject;
                xml.WriteCData(text);
                xml.WriteEndElement();
            }

            xml.WriteEndElement();
            xml.WriteEndDocument();
            xml.Flush();
            xml.Close();
        }

    }
}
