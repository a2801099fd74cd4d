<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ProjectsSelector" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Projects</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:Label ID="lblPageTitle" runat="server" meta:resourcekey="lblPageTitleResource1" />
        <asp:Label ID="lblAvaileable" runat="server" meta:resourcekey="lblAvaileableResource1" />
        <asp:Label ID="lblSelected" runat="server" meta:resourcekey="lblSelectedResource1" />
        <asp:Label ID="lblFilter" runat="server" meta:resourcekey="lblFilterResource1" />
        <asp:Button ID="btnFilter" runat="server" Text="Filter" OnClientClick="return false;" />
        <asp:HiddenField ID="hidAvaileable" runat="server" />
        <asp:ListBox ID="lbAvailProjects" runat="server" SelectionMode="Multiple" meta:resourcekey="lbAvailProjectsResource1" />
        <asp:HiddenField ID="hidAssigned" runat="server" />
        <asp:ListBox ID="lbSelectedProjects" runat="server" SelectionMode="Multiple" meta:resourcekey="lbSelectedProjectsResource1" />
        <asp:Button ID="btnOk" runat="server" Text="OK" OnClientClick="return false;" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
    </form>
</body>
</html>
