<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Views.CoverageData" %>
<%@ Register TagPrefix="dcwc" Namespace="Dundas.Charting.WebControl" Assembly="Dundas.Charting.WebControl" %>
<asp:UpdatePanel ID="panelChart1" runat="server">
    <ContentTemplate>
        <table id="tblChart" runat="server"><tr><td>
            <dcwc:Chart ID="Chart1" runat="server" />
        </td></tr></table>
    </ContentTemplate>
</asp:UpdatePanel>
