<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.NewRelicMonitorCountersControl" %>
<telerik:RadTreeView ID="CountersRadTreeView" runat="server" CheckBoxes="true" OnNodeExpand="CountersRadTreeView_OnNodeExpand" OnNodeCheck="HandleNodeCheckedEvent" />
