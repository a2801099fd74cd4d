<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.CaApmMonitorCountersControl" %>
<telerik:RadTreeView ID="CountersRadTreeView" runat="server" CheckBoxes="true" OnNodeCheck="HandleNodeCheckedEvent">
    <WebServiceSettings Path="~/MonitorProfiles/MonitorProfileEditMonitor.aspx" Method="LoadNodes" />
</telerik:RadTreeView>
