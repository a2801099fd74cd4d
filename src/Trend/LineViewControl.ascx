<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.LineViewControl" %>
<%@ Register TagPrefix="dcwc" Namespace="Dundas.Charting.WebControl" Assembly="Dundas.Charting.WebControl" %>
<asp:UpdatePanel ID="mainUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table id="tblMain" runat="server"><tr><td>
            <asp:UpdatePanel ID="panelChart1" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <table id="tblChart" runat="server"><tr><td><dcwc:Chart ID="Chart1" runat="server" /></td></tr></table>
                    <asp:HiddenField ID="hidDundasClicked_XY" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="panelLegend" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <table id="LegendTable" runat="server">
                        <tr><td><asp:ImageButton ID="imgLegendArrow" runat="server" OnClick="imgLegendArrow_Click" /> <asp:Label ID="lblLegendTitle" runat="server" /></td></tr>
                        <tr id="LegendRow" runat="server"><td><div id="LegendDiv" runat="server"><asp:Table ID="Legend" runat="server" /></div></td></tr>
                    </table>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="panelRefresh" runat="server" UpdateMode="Conditional">
                <ContentTemplate><asp:Button ID="wpRefresh" runat="server" Style="display:none" OnClick="wpRefresh_Click" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:HiddenField ID="hidLegendHeaderStyle" runat="server" />
            <asp:HiddenField ID="hidSelectedIndex" runat="server" />
            <asp:HiddenField ID="hidVisibleMsrCount" runat="server" />
            <asp:HiddenField ID="hidScaleChange" runat="server" /><asp:Button ID="btnScaleChange" runat="server" Style="display:none" OnClick="btnScaleChange_Click" />
        </td></tr></table>
        <table id="tblErr" runat="server" style="display:none"><tr><td><asp:Label ID="lblErr" runat="server" /></td></tr></table>
    </ContentTemplate>
</asp:UpdatePanel>
