<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.RenameRun" Title="Rename Run" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelRenameRun" runat="server">
        <asp:Label ID="lblName" runat="server" Text="Name:" />
        <asp:TextBox ID="txtRunName" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="RVRunName" runat="server" ControlToValidate="txtRunName" Display="Dynamic" />
        <asp:RegularExpressionValidator ID="RunNameChars" runat="server" ControlToValidate="txtRunName" Display="Dynamic" />
        <asp:Label ID="lblMessagesTitle" runat="server" />
        <asp:Label ID="lblMessages" runat="server" />
    </asp:Panel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnRename_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="closeRenameRunDialog(false);return false;" CausesValidation="false" />
</asp:Content>
