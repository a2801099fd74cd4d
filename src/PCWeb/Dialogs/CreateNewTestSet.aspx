<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CreateNewTestSet" Title="Create New Test Set" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelCreateNewTestSet" runat="server">
        <asp:Label ID="LblTestSetName" runat="server" Text="Test set name:" />
        <asp:TextBox ID="TxtTestSetName" runat="server" MaxLength="255" />
        <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="TxtTestSetName" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TxtTestSetName" Display="Dynamic" />
        <asp:Label ID="lblCreateMessagesTitle" runat="server" />
        <asp:Label ID="lblCreateMessages" runat="server" />
    </asp:Panel>
    <asp:Button ID="linkButton" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" CausesValidation="false" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
</asp:Content>
