<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.VUDsReportFilter" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<div>
    <asp:Label ID="Label1" runat="server" Text="Projects" />
    <asp:TextBox ID="txtProjects" runat="server" ReadOnly="true" />
</div>
<div id="divTimeFrame" runat="server"><wc:DateRangePicker ID="DateRangePicker1" runat="server" /></div>
<asp:Button ID="Button" runat="server" Text="Generate" />
