<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.UtilizationReports.UtilizationGraph" %>
<telerik:RadAjaxPanel ID="radAjaxPanel" runat="server">
    <telerik:RadHtmlChart ID="chart" runat="server" />
</telerik:RadAjaxPanel>
<telerik:RadAjaxLoadingPanel ID="radAjaxLoadingPanel" runat="server" />
