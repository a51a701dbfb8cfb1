/*
 * Reads one mailbox's calendar items for the current day from an Exchange Web Services endpoint
 * and returns them as Event objects. GetCalendarEvents builds a FindItem SOAP envelope, posts it
 * with domain credentials, loads the XML reply and maps each t:CalendarItem to an Event. Text
 * supplies an empty string for the optional Subject and Organizer elements when they are absent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using BiggieSmalls.Models;

namespace EPiServer.Templates.Plugins
{
    public class SyncingExchange
    {
        /// <summary>
        /// The types namespace serves twice: it is the t: prefix in the request, and it is
        /// registered again to query the reply.
        /// </summary>
        private const string Types = "http://schemas.microsoft.com/exchange/services/2006/types";
        private const string Messages = "http://schemas.microsoft.com/exchange/services/2006/messages";

        // Today's items of the mailbox's calendar, read with FindItem from Exchange Web Services at url.
        public static List<Event> GetCalendarEvents(string email, string user, string password, string domain, string url)
        {
            // DateTime.Today has Kind Local, so Utc mode shifts it. In a UTC+2 zone, local
            // midnight goes out as 22:00Z of the previous day, so the window spans exactly one
            // local day.
            var today = DateTime.Today;
            var soap = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:t=\"" + Types + "\" xmlns:m=\"" + Messages + "\"><soap:Body>"
                + "<m:FindItem Traversal=\"Shallow\"><m:ItemShape><t:BaseShape>AllProperties</t:BaseShape></m:ItemShape>"
                + "<m:CalendarView StartDate=\"" + XmlConvert.ToString(today, XmlDateTimeSerializationMode.Utc)
                + "\" EndDate=\"" + XmlConvert.ToString(today.AddDays(1), XmlDateTimeSerializationMode.Utc) + "\" />"
                + "<m:ParentFolderIds><t:DistinguishedFolderId Id=\"calendar\"><t:Mailbox><t:EmailAddress>" + SecurityElement.Escape(email)
                + "</t:EmailAddress></t:Mailbox></t:DistinguishedFolderId></m:ParentFolderIds></m:FindItem></soap:Body></soap:Envelope>";

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Credentials = new NetworkCredential(user, password, domain);
            var body = Encoding.UTF8.GetBytes(soap);
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);

            var doc = new XmlDocument();
            // GetResponse throws a WebException on an error status such as 401 or 500, so the
            // caller gets an exception rather than an empty list.
            using (var response = request.GetResponse())
                doc.Load(response.GetResponseStream());
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("t", Types);

            var events = new List<Event>();
            foreach (XmlNode item in doc.SelectNodes("//t:CalendarItem", ns))
            {
                // Start and End are read without a null check, so an item lacking either element
                // throws here. Local mode turns their UTC times back into the machine's local
                // time.
                events.Add(new Event
                {
                    start = XmlConvert.ToDateTime(item.SelectSingleNode("t:Start", ns).InnerText, XmlDateTimeSerializationMode.Local),
                    end = XmlConvert.ToDateTime(item.SelectSingleNode("t:End", ns).InnerText, XmlDateTimeSerializationMode.Local),
                    subject = Text(item.SelectSingleNode("t:Subject", ns)),
                    from = Text(item.SelectSingleNode("t:Organizer/t:Mailbox/t:Name", ns))
                });
            }
            return events;
        }

        private static string Text(XmlNode node)
        {
            return node == null ? string.Empty : node.InnerText;
        }
    }
}
