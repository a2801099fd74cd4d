<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AddItems" %>
<table id="tblNote" runat="server"><tr><td><asp:Label ID="noteReadOnly" runat="server" /></td></tr></table>
<asp:Table ID="list" runat="server" />
