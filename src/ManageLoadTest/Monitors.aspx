<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/EntityTreeSelectionAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Monitors" %>
<%@ Register TagPrefix="uc" TagName="EntityTreeControl" Src="~/ManageLoadTest/Controls/EntityTreeControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="MonitorProfileToolbar" Src="~/ManageLoadTest/MonitorProfileToolbarControl.ascx" %>
<asp:Content ContentPlaceHolderID="ToolbarPlaceHolder" runat="server">
    <uc:MonitorProfileToolbar ID="_uiMonitorProfileToolbar" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="GroupsSchedularWindowManager" runat="server" />
    <telerik:RadCodeBlock ID="RadCodeBlock1" runat="server" />
    <telerik:RadToolTipManager ID="radToolTipManager" runat="server" OnAjaxUpdate="OnAjaxUpdate" />
    <asp:UpdatePanel ID="UpdatePanelProfilesList" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="SelectedMonProfilesRadGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="SelectedMonProfilesRadGrid_NeedDataSource"
                OnItemCreated="SelectedMonProfilesRadGrid_ItemCreated" OnItemDataBound="SelectedMonProfilesRadGrid_OnItemDataBound">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView DataKeyNames="ID,RecordType">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="RecordType" DataField="RecordType" HeaderText="Type" />
                        <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelRefresh" runat="server">
        <ContentTemplate><asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" style="display:none" /></ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
<asp:Content ContentPlaceHolderID="EntityTreeSelection" runat="server">
    <uc:EntityTreeControl ID="_uiMonitorProfileTreeSelectionControl" runat="server" RootId="4000" MultipleSelect="true" EntityTreeTitle="Monitor profiles"
        EntityTreeBL="IXVEVO.PC.BL.Tree.IMonitorProfilesTreeBL, IXVEVO.PC.BL" WebServicePath="~/ManageLoadTest/Monitors.aspx" WebServiceMethod="GetMonitors" />
    <uc:EntityTreeControl ID="_uiMonitorOfwTreeSelectionControl" runat="server" RootId="1" MultipleSelect="true" EntityTreeTitle="Monitors over firewall"
        EntityTreeBL="IXVEVO.PC.BL.Tree.IMonitorsOverFirewallTreeBL, IXVEVO.PC.BL" WebServicePath="~/ManageLoadTest/Monitors.aspx" WebServiceMethod="GetMonitorsOverFirewall" />
</asp:Content>
