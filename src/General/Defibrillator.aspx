<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.General.Defibrillator" %>
<!DOCTYPE html>
<html>
<head>
    <meta id="meta" runat="server" http-equiv="refresh" />
    <title></title>
</head>
<body></body>
</html>
