<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.ScheduleMode" %>
<%@ Register TagPrefix="sched" Namespace="SchedulerUI" Assembly="IXVEVO.PC.BL" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <sched:ScheduleModeControl ID="scheduleModeControl" runat="server" />
    <sched:SchedulerInfo ID="infoControl" runat="server" />
    <asp:Button ID="btnApply" runat="server" Text="Apply" />
</asp:Content>
