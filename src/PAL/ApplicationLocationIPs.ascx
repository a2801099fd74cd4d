<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationLocationIPs" %>
<telerik:RadGrid ID="ipList" runat="server" AutoGenerateColumns="false">
    <MasterTableView>
        <Columns>
            <telerik:GridBoundColumn UniqueName="Start" DataField="Start" HeaderText="From address" />
            <telerik:GridBoundColumn UniqueName="Port" HeaderText="Port" />
            <telerik:GridBoundColumn UniqueName="End" DataField="End" HeaderText="To address" />
            <telerik:GridBoundColumn UniqueName="Location" DataField="Location" HeaderText="Location" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
