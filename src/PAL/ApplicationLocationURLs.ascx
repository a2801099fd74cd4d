<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationLocationURLs" %>
<telerik:RadGrid ID="urlList" runat="server" AutoGenerateColumns="false">
    <MasterTableView>
        <Columns>
            <telerik:GridBoundColumn UniqueName="Address" DataField="Address" HeaderText="URL" />
            <telerik:GridBoundColumn UniqueName="Location" DataField="Location" HeaderText="Location" />
            <telerik:GridBoundColumn UniqueName="Hits" DataField="Hits" HeaderText="Hits" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
