<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CanNotStartTest" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblCantStartTest" runat="server" />
    <asp:Button ID="btnCancel" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
