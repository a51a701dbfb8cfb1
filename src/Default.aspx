<%@ Page Language="C#" Inherits="BiggieSmalls._Default" %>
