<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.RenameTest" Title="Rename Test" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelRenameTest" runat="server">
        <asp:Label ID="lblName" runat="server" Text="Name:" />
        <asp:TextBox ID="txtTestName" runat="server" MaxLength="255" />
        <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtTestName" />
        <asp:RequiredFieldValidator ID="RVTestName" runat="server" ControlToValidate="txtTestName" Display="Dynamic" />
        <asp:Label ID="lblMessagesTitle" runat="server" />
        <asp:Label ID="lblMessages" runat="server" />
    </asp:Panel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnRename_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" CausesValidation="false" />
</asp:Content>
