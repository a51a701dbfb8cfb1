<%@ Application Language="C#" Inherits="BiggieSmalls.MvcApplication" %>
