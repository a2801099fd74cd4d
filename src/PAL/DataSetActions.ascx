<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.DataSetActions" %>
<asp:Label ID="lblTitle" runat="server" Text="Actions" />
<asp:Label ID="lblDescription" runat="server" Text="The actions of all transactions" />
<telerik:RadGrid ID="urlList" runat="server" AutoGenerateColumns="false">
    <MasterTableView>
        <Columns>
            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Action" />
            <telerik:GridBoundColumn UniqueName="Url" DataField="Url" HeaderText="URL" />
            <telerik:GridBoundColumn UniqueName="Hits" DataField="Hits" HeaderText="Hits" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
