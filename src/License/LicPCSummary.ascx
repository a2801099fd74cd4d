<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.License.LicPCSummary" %>
<h3><asp:Label ID="lblRegularLicenseHeader" runat="server" Text="Licenses" /></h3>
<asp:Label ID="lblRegularLicenseHeaderDisclaimer" runat="server" Text="Totals of the licenses in force." />
<table>
    <tr><td><asp:Label ID="lblTotalVusers" runat="server" Text="Total Vusers" /></td><td><asp:Label ID="txtTotalVusers" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblTotalConcurrentRuns" runat="server" Text="Concurrent runs" /></td><td><asp:Label ID="txtTotalConcurrentRuns" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblNextExpirationDate" runat="server" Text="Next expiration" /></td><td><asp:Label ID="txtNextExpirationDate" runat="server" /></td></tr>
</table>
<h3><asp:Label ID="lblVUDSSummaryHeader" runat="server" Text="Vuser days" /></h3>
<table>
    <tr><td><asp:Label ID="lblTotalPurchased" runat="server" Text="Purchased" /></td><td><asp:Label ID="txtTotalPurchased" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblTotalRemaining" runat="server" Text="Remaining" /></td><td><asp:Label ID="txtTotalRemaining" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblUnAssignedToProjects" runat="server" Text="Not assigned to projects" /></td><td><asp:Label ID="txtUnAssignedToProjects" runat="server" /></td></tr>
</table>
<h3><asp:Label ID="lblHostLicenseSummaryHeader" runat="server" Text="Host licenses" /></h3>
<asp:Label ID="lblHostLicenseSummaryHeaderDisclaimer" runat="server" Text="Vusers by host." />
<asp:Repeater ID="hostsLicensesRepeater" runat="server">
    <ItemTemplate><div><%# Eval("Host") %>: <%# Eval("Vusers") %></div></ItemTemplate>
</asp:Repeater>
