<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Resources.OfwConfigFrm" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <iframe id="OfwConfigFrame" src="OFWConfiguration.aspx?name=<%= Server.UrlEncode(HostName) %>&amp;lname=<%= Server.UrlEncode(HostLogicName) %>&amp;mi=<%= Server.UrlEncode(MIListener) %>&amp;time=<%= PoolingTimeOut %>"></iframe>
    <iframe id="OfwLoadingFrame" src="OfwLoading.aspx" style="display:none"></iframe>
</body>
</html>
