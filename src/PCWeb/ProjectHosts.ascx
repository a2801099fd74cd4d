<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectHosts" %>
<%@ Register TagPrefix="uc" TagName="EventLog" Src="~/PCWeb/EventLog.ascx" %>
<%@ Register TagPrefix="ts" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton Text="Add host" Value="AddHost" PostBack="false" />
        <telerik:RadToolBarButton Text="Add cloud host" Value="AddCloudHost" PostBack="false" />
        <telerik:RadToolBarButton Text="Remove" Value="RemoveHost" CommandName="RemoveHost" />
        <telerik:RadToolBarButton Text="Check" Value="Check" CommandName="Check" />
        <telerik:RadToolBarButton Text="Reboot" Value="Reboot" CommandName="Reboot" />
        <telerik:RadToolBarButton Text="Data processor queue" Value="DPQueue" PostBack="false" />
        <telerik:RadToolBarButton Text="Change status" Value="ChangeStatus" PostBack="false" />
        <telerik:RadToolBarButton Text="Reconfigure" Value="Reconfigure" CommandName="Reconfigure" />
        <telerik:RadToolBarButton Text="Provisioning report" Value="ProvReport" PostBack="false" />
        <telerik:RadToolBarButton Text="Configure agent" Value="LoadRunnerAgentConfiguration" CommandName="LoadRunnerAgentConfiguration" />
    </Items>
</telerik:RadToolBar>
<div id="filterHTMLWrapper" runat="server"></div>
<telerik:RadSplitter ID="mainHostSplitter" runat="server">
    <telerik:RadPane ID="RadpaneHostGrid" runat="server">
        <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
            <MasterTableView DataKeyNames="Id,Name,Installation,IsOFW"><Columns>
                <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
                <telerik:GridTemplateColumn UniqueName="Source" HeaderText="Source"><ItemTemplate><%# SetHostSourceIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name"><ItemTemplate><%# GetLink(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Purpose" HeaderText="Purpose"><ItemTemplate><%# SetHostPurposeIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="State" HeaderText="State"><ItemTemplate><%# SetHostStatusIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="RunTimeState" HeaderText="Run-time state"><ItemTemplate><%# SetHostRunTimeState(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn DataField="Location" HeaderText="Location" UniqueName="Location" />
                <telerik:GridBoundColumn DataField="Attributes" HeaderText="Attributes" UniqueName="Attributes" />
                <telerik:GridBoundColumn DataField="Priority" HeaderText="Priority" UniqueName="Priority" />
                <telerik:GridTemplateColumn UniqueName="IsPrivateHost" HeaderText="Privacy"><ItemTemplate><%# SetPrivacyType(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="HostTask" HeaderText="Task"><ItemTemplate><%# SetHostTaskIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
            </Columns></MasterTableView>
            <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
        </telerik:RadGrid>
    </telerik:RadPane>
    <telerik:RadSplitBar ID="Radsplitbar4" runat="server" />
    <telerik:RadPane ID="Radpane5" runat="server">
        <div id="divTabStrip" runat="server"><ts:TabStrip ID="HostViews" runat="server" /></div>
        <telerik:RadMultiPage ID="HostPages" runat="server">
            <telerik:RadPageView ID="pageDescription" runat="server"><div id="divHostDescription" runat="server"><asp:Literal ID="litHostDescription" runat="server" /></div></telerik:RadPageView>
            <telerik:RadPageView ID="pageHostEventLog" runat="server"><uc:EventLog ID="EventLogControl" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="pageInstPcComp" runat="server" hostPageURL="/loadtest/Hosts/HostComponents.aspx" />
            <telerik:RadPageView ID="pageInstalledPrograms" runat="server" hostPageURL="/loadtest/Hosts/HostInstallations.aspx" />
            <telerik:RadPageView ID="pageProcesses" runat="server" hostPageURL="/loadtest/Hosts/HostProcesses.aspx" />
            <telerik:RadPageView ID="pageServices" runat="server" hostPageURL="/loadtest/Hosts/HostServices.aspx" />
            <telerik:RadPageView ID="pageCheckHostStatus" runat="server" hostPageURL="/loadtest/Hosts/HostCheckResults.aspx" />
        </telerik:RadMultiPage>
    </telerik:RadPane>
</telerik:RadSplitter>
