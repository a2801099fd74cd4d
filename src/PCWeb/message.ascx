<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.message" %>
<div id="container" runat="server" class="messageContainer"><div id="innerDiv" runat="server" class="messageInner">
    <asp:Label ID="lblimgmsg" runat="server" />
    <asp:Button ID="btnlinkmsg" runat="server" UseSubmitBehavior="false" />
</div></div>
