<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<BiggieSmalls.Models.ExchangeUserInfo>" %>
<% using (Html.BeginForm("Save", "Calendar")) { var s = Model.settings; %>
<p><label for="YourExchangeEmail">Exchange e-mail</label> <%: Html.TextBox("YourExchangeEmail", s.YourExchangeEmail) %></p>
<p><label for="MasterUserName">Master user name</label> <%: Html.TextBox("MasterUserName", s.MasterUserName) %></p>
<p><label for="MasterPassWord">Master password</label> <%: Html.Password("MasterPassWord", s.MasterPassWord) %></p>
<p><label for="Domain">Domain</label> <%: Html.TextBox("Domain", s.Domain) %></p>
<p><label for="Url">Exchange Web Services URL</label> <%: Html.TextBox("Url", s.Url) %></p>
<p><input type="submit" value="Save" /></p>
<% } %>
