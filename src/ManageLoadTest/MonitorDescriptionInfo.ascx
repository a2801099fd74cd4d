<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.MonitorDescriptionInfo" %>
<asp:Label ID="lblDescriptionHeader" runat="server" Text="Description" />
<asp:Label ID="descriptionLabel" runat="server" />
