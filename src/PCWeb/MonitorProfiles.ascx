<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.MonitorProfiles" %>
<%@ Register TagPrefix="uc" TagName="ItemFilterPanel" Src="~/PCWeb/ItemFilterPanel.ascx" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton Text="Create" Value="Create" PostBack="false" />
        <telerik:RadToolBarButton Text="Create over firewall" Value="CreateOFW" PostBack="false" />
        <telerik:RadToolBarButton Text="Update" Value="Update" PostBack="false" />
        <telerik:RadToolBarButton Text="Edit" Value="Edit" PostBack="false" />
        <telerik:RadToolBarButton Text="Delete" Value="Delete" CommandName="Delete" />
    </Items>
</telerik:RadToolBar>
<uc:ItemFilterPanel ID="filters" runat="server" />
<asp:Panel ID="disabledPanel" runat="server"><asp:Image ID="disabledImage" runat="server" /></asp:Panel>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="Id"><Columns>
            <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
        <telerik:GridTemplateColumn UniqueName="CheckedOutState"><ItemTemplate><%# SetCheckedOutStateIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name"><ItemTemplate><%# SetMonitorProfileName(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
            <telerik:GridBoundColumn DataField="TypeName" HeaderText="TypeName" UniqueName="TypeName" />
            <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="Description" />
            <telerik:GridBoundColumn DataField="Responsible" HeaderText="Responsible" UniqueName="Responsible" />
    </Columns></MasterTableView>
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
</telerik:RadGrid>
