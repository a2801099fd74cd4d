<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.AssignTestToTestSet" Title="Assign Test" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelCreateNewTest" runat="server">
        <asp:Label ID="lblTestPlanTitle" runat="server" Text="Test:" />
        <asp:PlaceHolder ID="placeHolderTestPlan" runat="server" />
        <asp:Label ID="lblCreateMessagesTitle" runat="server" />
        <asp:Label ID="lblCreateMessages" runat="server" />
    </asp:Panel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
</asp:Content>
