<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.SchedulerGraph" %>
<%@ Register TagPrefix="dcwc" Namespace="Dundas.Charting.WebControl" Assembly="Dundas.Charting.WebControl" %>
<asp:Panel ID="pnlSchedulerGraph" runat="server">
    <asp:Label ID="lblGraphHeader" runat="server" Text="Schedule graph" />
    <asp:Image ID="imgLegendAction" runat="server" AlternateText="" />
    <dcwc:Chart ID="dundasChart" runat="server" />
    <asp:Button ID="btnDundasChartSeriesClickedPostBack" runat="server" style="display:none" OnClick="btnDundasChartSeriesClickedPostBack_Clicked" />
    <asp:HiddenField ID="dundasChartClickedSeriesData" runat="server" />
    <asp:HiddenField ID="hidDundasClicked_X" runat="server" />
    <asp:HiddenField ID="hidDundasClicked_Y" runat="server" />
</asp:Panel>
