<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.DataSetTransactions" %>
<asp:Label ID="lblTitle" runat="server" Text="Transactions" />
<asp:Label ID="lblDescription" runat="server" Text="Select a transaction to see its actions" />
<telerik:RadGrid ID="transactionsList" runat="server" AutoGenerateColumns="false">
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
    <MasterTableView>
        <Columns>
            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Transaction" />
            <telerik:GridBoundColumn UniqueName="Hits" DataField="Hits" HeaderText="Hits" />
            <telerik:GridBoundColumn UniqueName="NumberOfActions" DataField="NumberOfActions" HeaderText="Actions" />
            <telerik:GridButtonColumn UniqueName="Select" CommandName="Select" Text="Show actions" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
<asp:Label ID="lblActionsOfTransactions" runat="server" />
<telerik:RadGrid ID="urlList" runat="server" AutoGenerateColumns="false">
    <MasterTableView>
        <Columns>
            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Action" />
            <telerik:GridBoundColumn UniqueName="Url" DataField="Url" HeaderText="URL" />
            <telerik:GridBoundColumn UniqueName="Hits" DataField="Hits" HeaderText="Hits" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
