<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AUTHosts" %>
<telerik:RadToolBar ID="toolbar" runat="server"><Items><telerik:RadToolBarButton Text="Add AUT host" Value="Add" /></Items></telerik:RadToolBar>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="Name">
        <Columns>
                <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                <telerik:GridBoundColumn DataField="LogicalName" HeaderText="LogicalName" UniqueName="LogicalName" />
                <telerik:GridBoundColumn DataField="Platform" HeaderText="Platform" UniqueName="Platform" />
                <telerik:GridBoundColumn DataField="Protocol" HeaderText="Protocol" UniqueName="Protocol" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
