<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.General.AlertWin" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <h3><asp:Label ID="lblTitle" runat="server" /></h3>
    <p><asp:Label ID="lblMessage" runat="server" /></p>
    <input type="button" value="OK" onclick="window.close();" />
</body>
</html>
