<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.RunsTrend" %>
<asp:Label ID="lblDateFilter" runat="server" Text="Date filter" />
<asp:Label ID="lblFromDate" runat="server" Text="From" /><telerik:RadDatePicker ID="datePickerFrom" runat="server" />
<asp:Label ID="lblToDate" runat="server" Text="To" /><telerik:RadDatePicker ID="datePickerTo" runat="server" />
<asp:Label ID="lblSelectMeasurements" runat="server" Text="Measurements" />
<asp:Label ID="lblScaling" runat="server" Text="Scaling" /><site:CheckBoxHPX ID="cbAutoScaling" runat="server" /><asp:Label ID="lblEnableAutomaticScaling" runat="server" Text="Automatic scaling" />
<asp:Label ID="lblState" runat="server" Text="State" /><site:CheckBoxHPX ID="cbIncludeRunningState" runat="server" /><asp:Label ID="lblIncludeRunsInRunningState" runat="server" Text="Include runs in running state" />
<asp:Label ID="lblMessage" runat="server" /><asp:Label ID="lblMessageFilter" runat="server" />
<div id="runsTrendGraph"></div>
