<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AgileTestDesigner.SchedularGraph" %>
<telerik:RadHtmlChart ID="SchedularChart" runat="server">
    <PlotArea>
        <Series>
            <telerik:ScatterLineSeries Name="Vusers" />
        </Series>
    </PlotArea>
</telerik:RadHtmlChart>
