<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.VersioningComments" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblTitle" runat="server" Text="Version control" />
    <asp:Label ID="lblComments" runat="server" Text="Comments:" />
    <asp:TextBox ID="txtComments" runat="server" TextMode="MultiLine" />
    <asp:CheckBox ID="chkKeepCheckOut" runat="server" Text="Keep checked out" Visible="false" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
