<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.SNMPMonitorCountersControl" %>
<asp:UpdatePanel ID="TreeUpdatePanel" runat="server">
    <ContentTemplate>
        <asp:Label ID="Label1" runat="server" Text="Counters" />
        <telerik:RadTreeView ID="CountersRadTreeView" runat="server" CheckBoxes="true" OnNodeExpand="CountersRadTreeView_NodeExpand" OnNodeCheck="HandleNodeCheckedEvent" />
    </ContentTemplate>
</asp:UpdatePanel>
