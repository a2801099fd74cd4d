<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CreateNewTestResourceFolder" Title="Create Test Resource Folder" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelCreateNewTestResourceFolder" runat="server">
        <asp:Label ID="LblTestResourceFolderName" runat="server" Text="Folder name:" />
        <asp:TextBox ID="TxtTestResourceFolderName" runat="server" MaxLength="255" />
        <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="TxtTestResourceFolderName" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TxtTestResourceFolderName" Display="Dynamic" />
        <asp:Label ID="lblCreateMessagesTitle" runat="server" />
        <asp:Label ID="lblCreateMessages" runat="server" />
    </asp:Panel>
    <asp:Button ID="linkButton" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" CausesValidation="false" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
</asp:Content>
