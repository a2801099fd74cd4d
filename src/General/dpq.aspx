<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.General.dpq" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Data processing tasks</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <telerik:RadGrid ID="rgDPTasksTable" runat="server" />
    </form>
</body>
</html>
