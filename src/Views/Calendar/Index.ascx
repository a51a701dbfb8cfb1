<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<BiggieSmalls.Models.ExchangeUserInfo>" %>
<p>Mailbox: <%: Model.settings.YourExchangeEmail %></p>
<p><a href="<%: Url.Content("~/ExchangeTasks/DataHandler.aspx") %>?username=<%: Url.Encode(Model.uniqueID) %>">Today's bookings</a></p>
