<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.UsersReportFilter" %>
<div id="divUsers" runat="server">
    <asp:CheckBox ID="btnShowExpired" runat="server" Text="Show expired users" />
</div>
<asp:Button ID="Button" runat="server" Text="Generate" />
