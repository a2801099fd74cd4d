<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.Dialogs.RenameTrendingReport" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblName" runat="server" Text="Name:" />
    <asp:TextBox ID="txtSaveAsName" runat="server" MaxLength="50" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterSaveAsName" runat="server" TargetControlID="txtSaveAsName" />
    <asp:Label ID="lblMessagesTitle" runat="server" />
    <asp:Label ID="txtMessages" runat="server" />
    <asp:Button ID="btnSaveAsTrendInfo" runat="server" Text="Save" OnClick="btnSaveAsTrendInfo_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.parent.$scope.close({});return false;" />
</asp:Content>
