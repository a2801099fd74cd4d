<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.SaveAsWindow" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblSaveAsTitle" runat="server" Text="Save as:" />
    <asp:TextBox ID="txtSaveAsName" runat="server" MaxLength="50" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterSaveAsName" runat="server" TargetControlID="txtSaveAsName" />
    <asp:Label ID="txtMessagesLabel" runat="server" />
    <asp:Label ID="txtMessages" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
