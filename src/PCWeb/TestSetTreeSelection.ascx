<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestSetTreeSelection" %>
<telerik:RadTreeView ID="EntityTreeView" runat="server" />
