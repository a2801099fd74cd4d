<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.RunEndingNotificationCntrl" %>
<asp:Label ID="lblHeader" runat="server" Text="The run is ending" />
<asp:Label ID="lblRunEndingNotification" runat="server" Text="The run's timeslot ends in less than ten minutes." />
<asp:Button ID="btnTimeSlotDialog" runat="server" Text="Timeslot duration" OnClientClick="return false;" />
<asp:Button ID="btnRunEndingNotificationClose" runat="server" Text="Close" OnClientClick="return false;" />
