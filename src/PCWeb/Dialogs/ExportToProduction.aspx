<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.ExportToProduction" Title="Export to Production Analysis" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblDescription" runat="server" Text="Description:" />
            <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" />
            <asp:Label ID="lblLocation" runat="server" Text="Contents:" />
            <asp:Label ID="lblInfoDetails" runat="server" />
            <asp:Label ID="lblApplication" runat="server" Text="Application:" />
            <telerik:RadComboBox ID="RadComboBoxApplication" runat="server" EnableLoadOnDemand="true" OnItemsRequested="RadComboBoxApplication_ItemsRequested" />
            <asp:Label ID="lblMessagesTitle" runat="server" />
            <asp:Label ID="lblNameError" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
