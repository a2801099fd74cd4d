<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Common.Spinner" %>
<div id="divSpinner" runat="server">
    <asp:Label ID="lblSpinerText" runat="server" />
    <asp:Label ID="txtValue" runat="server" />
    <asp:HiddenField ID="hidValue" runat="server" />
</div>
