<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest._SchedulerGraph" %>
<%@ Register TagPrefix="dcwc" Namespace="Dundas.Charting.WebControl" Assembly="Dundas.Charting.WebControl" %>
<asp:UpdatePanel ID="UpdatePanelSchedulerGraph" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Panel ID="pnlSchedulerGraph" runat="server">
            <asp:Button ID="dummyBtnDoNotDeleteOrChange" runat="server" style="display:none" />
            <asp:Label ID="lblGraphTitle" runat="server" Text="Schedule graph" />
            <dcwc:Chart ID="dundasChart" runat="server" />
            <asp:Button ID="btnDundasChartSeriesClickedPostBack" runat="server" style="display:none" OnClick="btnDundasChartSeriesClickedPostBack_Clicked" />
            <asp:HiddenField ID="dundasChartClickedSeriesData" runat="server" />
            <asp:HiddenField ID="hidDundasClicked_X" runat="server" />
            <asp:HiddenField ID="hidDundasClicked_Y" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Button ID="btnClientGraphSeries" runat="server" style="display:none" OnClick="btnClientGraphSeries_Clicked" />
        <asp:HiddenField ID="SchedulerGraphClientSelectedSeries" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
