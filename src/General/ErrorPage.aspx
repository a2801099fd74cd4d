<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.General.ErrorPage" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Image ID="imgError" runat="server" ImageUrl="~/Images/blank.gif" />
    <h1><asp:Label ID="PCTitle" runat="server" Text="Error" /></h1>
    <p><asp:Label ID="errorMessage" runat="server" /><%# Message %></p>
    <asp:Panel ID="Panel1" runat="server">
        <asp:Label ID="lblShowErrorInfo" runat="server" Text="Details" />
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server">
        <asp:BulletedList ID="BulletedListDetailes" runat="server" />
    </asp:Panel>
    <ajaxToolkit:CollapsiblePanelExtender ID="CollapsiblePanelProject" runat="server" TargetControlID="Panel2" ExpandControlID="Panel1" CollapseControlID="Panel1" />
    <table><tr><td id="contactLinks" runat="server">
        <asp:Label ID="InfoTitle" runat="server" Text="Contact" />
        <asp:Label ID="lblAdmin" runat="server"><a href="mailto:<%# MailTo %>">Administrator</a></asp:Label>
        <asp:LinkButton ID="linkSendLog" runat="server" Text="Send the error to the administrator" OnClick="linkSendLog_Click" />
    </td></tr></table>
</asp:Content>
