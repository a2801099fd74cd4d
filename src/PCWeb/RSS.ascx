<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.RSS" %>
<asp:Label ID="lblFilter" runat="server" />
<telerik:RadRotator ID="RadRotator1" runat="server"><ItemTemplate><a href="<%# Eval("Link") %>"><%# Eval("Title") %></a></ItemTemplate></telerik:RadRotator>
