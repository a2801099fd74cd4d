<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TimeSlotCalendarView" %>
<%@ Register TagPrefix="uc" TagName="HostAllocation" Src="~/PCWeb/iPCHostAllocation.ascx" %>
<%@ Register TagPrefix="ts" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<telerik:RadToolBar ID="toolbar" runat="server">
    <Items>
        <telerik:RadToolBarButton Text="Create" Value="Create" PostBack="false" />
        <telerik:RadToolBarButton Text="Edit" Value="Edit" PostBack="false" />
        <telerik:RadToolBarButton Text="Delete" Value="Delete" PostBack="false" />
        <telerik:RadToolBarButton Text="Abort" Value="Abort" PostBack="false" />
        <telerik:RadToolBarButton Text="Grid" Value="GridView" PostBack="false" />
        <telerik:RadToolBarButton IsSeparator="true" />
        <telerik:RadToolBarButton Text="Day" Value="DayView" PostBack="false" />
        <telerik:RadToolBarButton Text="Work Week" Value="WorkWeekView" PostBack="false" />
        <telerik:RadToolBarButton Text="Week" Value="WeekView" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:ImageButton ID="btnMoveDateLeft" runat="server" AlternateText="&lt;" />
<asp:Label ID="lblVisibleDateRange" runat="server" />
<asp:ImageButton ID="btnMoveDateRight" runat="server" AlternateText="&gt;" />
<telerik:RadCalendar ID="radMonthCalendar" runat="server" />
<telerik:RadScheduler ID="radTimeslotsScheduler" runat="server" OnNavigationComplete="TimeslotsScheduler_NavigationComplete">
    <WebServiceSettings Path="~/Services/TimeslotsService.asmx" Method="GetTimeslots" />
    <AppointmentContextMenus>
        <telerik:RadSchedulerContextMenu ID="SchedulerAppointmentContextMenu" runat="server">
            <Items><telerik:RadMenuItem Text="Create" Value="Create" /><telerik:RadMenuItem Text="Edit" Value="Edit" /><telerik:RadMenuItem Text="Delete" Value="Delete" /><telerik:RadMenuItem Text="Abort" Value="Abort" /></Items>
        </telerik:RadSchedulerContextMenu>
    </AppointmentContextMenus>
    <TimeSlotContextMenus>
        <telerik:RadSchedulerContextMenu ID="SchedulerTimeSlotContextMenu" runat="server">
            <Items><telerik:RadMenuItem Text="Create" Value="Create" /><telerik:RadMenuItem Text="Edit" Value="Edit" /><telerik:RadMenuItem Text="Delete" Value="Delete" /><telerik:RadMenuItem Text="Abort" Value="Abort" /></Items>
        </telerik:RadSchedulerContextMenu>
    </TimeSlotContextMenus>
</telerik:RadScheduler>
<ts:TabStrip ID="radTabStripTimeslotDetails" runat="server" />
<telerik:RadMultiPage ID="RadMultiPage1" runat="server">
    <telerik:RadPageView ID="RadPageView1" runat="server"><asp:HiddenField ID="EmptyControl" runat="server" /></telerik:RadPageView>
    <telerik:RadPageView ID="RadPageView2" runat="server"><uc:HostAllocation ID="HostAllocation" runat="server" /></telerik:RadPageView>
</telerik:RadMultiPage>
<asp:HiddenField ID="hidTimezoneDiff" runat="server" />
