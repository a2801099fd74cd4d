<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports.CreditsByTypeGraph" %>
<telerik:RadAjaxPanel ID="radAjaxPanel" runat="server">
    <telerik:RadHtmlChart ID="chart" runat="server">
        <PlotArea>
            <Series>
                <telerik:ColumnSeries Name="Value" DataFieldY="Value" />
            </Series>
            <XAxis DataLabelsField="Name" />
        </PlotArea>
    </telerik:RadHtmlChart>
</telerik:RadAjaxPanel>
<telerik:RadAjaxLoadingPanel ID="radAjaxLoadingPanel" runat="server" />
