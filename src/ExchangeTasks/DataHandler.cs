/*
 * Returns the current user's Exchange calendar as XML for the gadget's client-side calendar.
 * Page_Load first checks that the username request value names the logged-in user, then loads that
 * user's settings. RenderCalendarData fetches events through SyncingExchange with the stored
 * account details. It writes one booking element per event directly to the response stream.
 */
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
            string user = Request["username"];
            // If the name is missing or differs from the current principal, no XML is written.
            if (!string.IsNullOrEmpty(user) && user == PrincipalInfo.Current.Name)
            {
                RenderCalendarData(DSSHelper.LoadSettings(user));
            }
        }
        private void RenderCalendarData(Settings settings)
        {
            // Fixing the culture makes the DateTime.ToString calls below use Swedish formatting, a
            // yyyy-MM-dd HH:mm:ss pattern, whatever the server locale. It stays in effect on this
            // thread for the rest of the request.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE", false);
            Response.ContentType = "text/xml";
            XmlTextWriter xml = new XmlTextWriter(Response.OutputStream, System.Text.Encoding.UTF8);
            xml.WriteStartDocument();
            xml.WriteStartElement("data");
            List<Event> events = SyncingExchange.GetCalendarEvents(settings.YourExchangeEmail, settings.MasterUserName, settings.MasterPassWord, settings.Domain, settings.Url);

            foreach (Event ev in events)
            {
                xml.WriteStartElement("booking");
                xml.WriteAttributeString("bgcolor", "faa61b");
                // These values use the thread's culture set above, with no explicit format string.
                xml.WriteAttributeString("startdatetime", ev.start.ToString());
                xml.WriteAttributeString("enddatetime", ev.end.ToString());
                // Sender and subject are joined by one space inside CDATA. A null part is
                // concatenated as empty text.
                xml.WriteCData(ev.from + " " + ev.subject);
                xml.WriteEndElement();
            }

            xml.WriteEndElement();
            xml.WriteEndDocument();
            xml.Flush();
            xml.Close();
        }

    }
}
