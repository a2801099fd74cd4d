<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.DataSetGeneralDetails" %>
<telerik:RadGrid ID="dataSetDetailsGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView>
        <Columns>
            <telerik:GridItemColumn UniqueName="Item" HeaderText="Item" />
            <telerik:GridItemColumn UniqueName="Details" HeaderText="Details" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
