<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/DialogAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CreateNewTest" Title="Create New Test" %>
<asp:Content ContentPlaceHolderID="DialogContent" runat="server">
    <asp:Panel ID="PanelCreateNewTest" runat="server">
        <asp:Label ID="lblTestNameTitle" runat="server" Text="Test name:" />
        <asp:TextBox ID="txtNewTestName" runat="server" MaxLength="255" />
        <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="txtNewTestName" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtNewTestName" Display="Dynamic" />
        <asp:Label ID="lblTestFolderTitle" runat="server" Text="Test plan folder:" /><asp:Label ID="lblAsterisk" runat="server" Text="*" />
        <asp:PlaceHolder ID="placeHolderTestPlan" runat="server" />
        <asp:Label ID="lblNoFolderSelectedMessage" runat="server" />
        <asp:Label ID="lblTestSetTitle" runat="server" Text="Test set:" />
        <asp:PlaceHolder ID="placeHolderTestSets" runat="server" />
        <asp:Label ID="lblCreateMessagesTitle" runat="server" />
        <asp:Label ID="lblCreateMessages" runat="server" />
    </asp:Panel>
</asp:Content>
<asp:Content ContentPlaceHolderID="DialogActions" runat="server">
    <asp:Button ID="linkButton" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" CausesValidation="false" />
    <asp:Button ID="btnCreateNewOK" runat="server" Text="OK" OnClick="btnCreateNew_Click" />
</asp:Content>
