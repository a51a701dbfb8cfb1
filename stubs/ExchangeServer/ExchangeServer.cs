// Stand-in for Microsoft Exchange Web Services: answers FindItem with a CalendarView from an XML file of appointments,
// read at each request, for one account sent with HTTP Basic.
// Usage: mono ExchangeServer.exe URL DOMAIN\USER PASSWORD APPOINTMENTS.xml
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

public class ExchangeServer
{
    private const string Types = "http://schemas.microsoft.com/exchange/services/2006/types";
    private const string Messages = "http://schemas.microsoft.com/exchange/services/2006/messages";

    public static void Main(string[] args)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(args[0].Substring(0, args[0].LastIndexOf('/') + 1));
        listener.Start();
        while (true)
        {
            var context = listener.GetContext();
            var response = context.Response;
            var header = context.Request.Headers["Authorization"] ?? string.Empty;
            if (!header.StartsWith("Basic ") || Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))) != args[1] + ":" + args[2])
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic realm=\"Exchange\"");
                response.Close();
                continue;
            }
            byte[] body;
            try
            {
                body = Encoding.UTF8.GetBytes(FindItem(context.Request.InputStream, args[3]));
                response.ContentType = "text/xml; charset=utf-8";
            }
            catch (Exception e)
            {
                // Any failure gives status 500 with the bare exception message as plain text,
                // whereas Exchange answers with a SOAP fault envelope.
                response.StatusCode = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }

    // The appointments of the requested mailbox that overlap the CalendarView's window.
    private static string FindItem(Stream input, string appointmentsFile)
    {
        var request = new XmlDocument();
        request.Load(input);
        var ns = new XmlNamespaceManager(request.NameTable);
        ns.AddNamespace("t", Types);
        ns.AddNamespace("m", Messages);
        var view = (XmlElement)request.SelectSingleNode("//m:FindItem/m:CalendarView", ns);
        var viewStart = Utc(view.GetAttribute("StartDate"));
        var viewEnd = Utc(view.GetAttribute("EndDate"));
        var mailbox = request.SelectSingleNode("//m:FindItem/m:ParentFolderIds/t:DistinguishedFolderId[@Id='calendar']/t:Mailbox/t:EmailAddress", ns).InnerText;

        var appointments = new XmlDocument();
        appointments.Load(appointmentsFile);
        var items = new StringBuilder();
        foreach (XmlElement a in appointments.SelectNodes("//appointment"))
        {
            var start = Utc(a.GetAttribute("start"));
            var end = Utc(a.GetAttribute("end"));
            if (!string.Equals(a.GetAttribute("mailbox"), mailbox, StringComparison.OrdinalIgnoreCase) || start >= viewEnd || end <= viewStart)
                continue;
            // Each item carries only Subject, Start, End and an organizer name, whatever BaseShape
            // asks for. Exchange with AllProperties also returns an ItemId and many more
            // properties.
            items.Append("<t:CalendarItem><t:Subject>" + SecurityElement.Escape(a.GetAttribute("subject")) + "</t:Subject>"
                + "<t:Start>" + XmlConvert.ToString(start, XmlDateTimeSerializationMode.Utc) + "</t:Start>"
                + "<t:End>" + XmlConvert.ToString(end, XmlDateTimeSerializationMode.Utc) + "</t:End>"
                + "<t:Organizer><t:Mailbox><t:Name>" + SecurityElement.Escape(a.GetAttribute("organizer")) + "</t:Name></t:Mailbox></t:Organizer></t:CalendarItem>");
        }
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>"
            + "<m:FindItemResponse xmlns:m=\"" + Messages + "\" xmlns:t=\"" + Types + "\"><m:ResponseMessages>"
            + "<m:FindItemResponseMessage ResponseClass=\"Success\"><m:ResponseCode>NoError</m:ResponseCode>"
            + "<m:RootFolder><t:Items>" + items + "</t:Items></m:RootFolder>"
            + "</m:FindItemResponseMessage></m:ResponseMessages></m:FindItemResponse></s:Body></s:Envelope>";
    }

    // An xs:dateTime in UTC; one without an offset is local time.
    private static DateTime Utc(string value)
    {
        return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind).ToUniversalTime();
    }
}
