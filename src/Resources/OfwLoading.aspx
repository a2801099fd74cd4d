<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Resources.OfwLoading" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
    <asp:Label ID="Label2" runat="server" Text="Loading..." />
    <asp:Image ID="Image1" runat="server" ImageUrl="~/Images/blank.gif" />
</body>
</html>
