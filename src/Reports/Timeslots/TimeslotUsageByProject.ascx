<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Timeslots.TimeslotUsageByProject" %>
<telerik:RadGrid ID="reportGrid" runat="server" AutoGenerateColumns="true" AllowPaging="true" />
