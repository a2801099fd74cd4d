<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments.DownloadAttachment" Title="Download Attachment" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblTitle" runat="server" Text="Download the attachment?" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
