<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.SelectTestSet" Title="Select Test Set" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelSelectTestSet" runat="server">
        <asp:Label ID="lblTestSetTitle" runat="server" Text="Test set:" />
        <asp:PlaceHolder ID="placeHolderSelectTestSet" runat="server" />
        <asp:Label ID="lblCreateMessagesTitle" runat="server" />
        <asp:Label ID="lblMessages" runat="server" />
    </asp:Panel>
    <asp:Button ID="btnSelectTestSetOK" runat="server" Text="OK" OnClick="btnSelectTestSet_Click" />
    <asp:Button ID="btnSelectTestSetCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
