<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.General.ForbiddenErrorPage" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Image ID="btnApplication_name" runat="server" ImageUrl="~/Images/blank.gif" />
    <asp:Image ID="imgIfo" runat="server" ImageUrl="~/Images/blank.gif" />
    <h1><asp:Label ID="PCTitle" runat="server" Text="Access denied" /></h1>
    <p><asp:Label ID="lblMessage" runat="server" /></p>
    <asp:Panel ID="Panel1" runat="server">
        <asp:Label ID="lblShowErrorInfo" runat="server" Text="Details" />
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server">
        <asp:BulletedList ID="BulletedListDetailes" runat="server" />
    </asp:Panel>
    <ajaxToolkit:CollapsiblePanelExtender ID="CollapsiblePanelProject" runat="server" TargetControlID="Panel2" ExpandControlID="Panel1" CollapseControlID="Panel1" />
    <asp:Label ID="InfoTitle" runat="server" />
    <asp:Label ID="lblTroubleshoot" runat="server" />
    <asp:Label ID="lblAdmin" runat="server" />
</asp:Content>
