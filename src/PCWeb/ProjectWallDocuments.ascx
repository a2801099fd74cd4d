<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectWallDocuments" %>
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
        <telerik:RadFileExplorer ID="FileExplorer1" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
