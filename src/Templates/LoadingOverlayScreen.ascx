<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Templates.LoadingOverlayScreen" %>
<asp:Label ID="lblLoading" runat="server" />
<asp:Label ID="lblLoadingMessage" runat="server" />
<asp:PlaceHolder ID="loadingScript" runat="server">
    <script type="text/javascript" src="<%= ResolveUrl("~/Templates/LoadingOverlayScreen.js.axd") %>"></script>
</asp:PlaceHolder>
