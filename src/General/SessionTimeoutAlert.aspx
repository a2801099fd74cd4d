<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.General.SessionTimeoutAlert" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelLogin" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblSessionTimoutAlert" runat="server" />
            <asp:Button ID="btnLogin" runat="server" Text="Continue" OnClientClick="continueSession();return false;" />
            <asp:Button ID="btnLogout" runat="server" Text="Log out" OnClientClick="logoutSession();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
