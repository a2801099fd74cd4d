<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TimeSlotGridView" %>
<%@ Register TagPrefix="uc" TagName="EventLog" Src="~/PCWeb/EventLog.ascx" %>
<%@ Register TagPrefix="uc" TagName="HostAllocation" Src="~/PCWeb/iPCHostAllocation.ascx" %>
<%@ Register TagPrefix="ts" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<div id="divRadSplitter" runat="server">
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton Text="Calendar View" Value="CalendarView" PostBack="false" />
        <telerik:RadToolBarButton Text="Create" Value="Create" PostBack="false" />
        <telerik:RadToolBarButton Text="Edit" Value="Edit" PostBack="false" />
        <telerik:RadToolBarButton Text="Abort" Value="Abort" CommandName="AbortTimeslot" />
        <telerik:RadToolBarButton Text="Delete" Value="Delete" CommandName="DeleteTimeslot" />
    </Items>
</telerik:RadToolBar>
<asp:ImageButton ID="btnSelectedColumn" runat="server" AlternateText="Columns" />
<telerik:RadSplitter ID="mainTimeslotGridSplitter" runat="server">
    <telerik:RadPane ID="RadpaneGrid" runat="server">
        <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
            <MasterTableView DataKeyNames="Id"><Columns>
            <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
            <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                <telerik:GridTemplateColumn UniqueName="OpenStatus" HeaderText="Status"><ItemTemplate><%# ShowOpenStatus(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Duration" HeaderText="Duration"><ItemTemplate><%# ShowDuration(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
            <telerik:GridBoundColumn DataField="StartTime" HeaderText="StartTime" UniqueName="StartTime" />
            </Columns></MasterTableView>
            <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
        </telerik:RadGrid>
    </telerik:RadPane>
    <telerik:RadSplitBar ID="Radsplitbar4" runat="server" />
    <telerik:RadPane ID="Radpane5" runat="server">
        <div id="divTabStrip" runat="server"><ts:TabStrip ID="TimeslotViews" runat="server" /></div>
        <telerik:RadMultiPage ID="TimeslotPages" runat="server">
            <telerik:RadPageView ID="pageTimeslotEventLog" runat="server"><uc:EventLog ID="EventLogControl" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="pageTimeslotHostAllocation" runat="server"><uc:HostAllocation ID="HostAllocation" runat="server" /></telerik:RadPageView>
        </telerik:RadMultiPage>
    </telerik:RadPane>
</telerik:RadSplitter>
</div>
