<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.Dialogs.RenameTrendReport" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblName" runat="server" Text="Name:" />
    <asp:TextBox ID="txtName" runat="server" MaxLength="50" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtName" />
    <asp:Label ID="lblDescription" runat="server" Text="Description:" />
    <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterDescription" runat="server" TargetControlID="txtDescription" />
    <asp:Label ID="lblEditMessagesTitle" runat="server" />
    <asp:Label ID="txtEditMessages" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnEditTrendInfo_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.parent.$scope.close({});return false;" />
</asp:Content>
