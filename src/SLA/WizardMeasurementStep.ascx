<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.WizardMeasurementStep" %>
<h3><asp:Label ID="Title" runat="server" Text="Measurement" /></h3>
<asp:Label ID="lblTitleSelectMeasurement" runat="server" Text="Select the measurement of the SLA:" />
<table id="tblMeasurement" runat="server">
    <tr><td>
        <asp:RadioButton ID="Measurement1" runat="server" GroupName="Measurement" Text="Transaction Response Time by load:" AutoPostBack="true" OnCheckedChanged="Measurement_CheckedChanged" />
        <asp:DropDownList ID="ddlComplexLoad" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlComplexLoad_SelectedIndexChanged">
            <asp:ListItem Value="ComplexLoadPercentileAvgResponse" Text="Average" />
            <asp:ListItem Value="ComplexLoadPercentileTransResponse" Text="Percentile" />
        </asp:DropDownList>
        <asp:Label ID="lblComplexLoad" runat="server" />
    </td></tr>
    <tr><td><asp:RadioButton ID="Measurement3" runat="server" GroupName="Measurement" SLAType="Percentile" Text="Transaction Response Time (Percentile)" AutoPostBack="true" OnCheckedChanged="Measurement_CheckedChanged" /></td></tr>
    <tr><td><asp:RadioButton ID="Measurement4" runat="server" GroupName="Measurement" SLAType="SimpleLoad" Text="Errors per Second" AutoPostBack="true" OnCheckedChanged="Measurement_CheckedChanged" /></td></tr>
    <tr><td><asp:RadioButton ID="Measurement5" runat="server" GroupName="Measurement" SLAType="Max90PercentileResponse" Text="Total Hits" AutoPostBack="true" OnCheckedChanged="Measurement_CheckedChanged" /></td></tr>
    <tr><td><asp:RadioButton ID="Measurement6" runat="server" GroupName="Measurement" SLAType="AvgResponse" Text="Average Hits per Second" AutoPostBack="true" OnCheckedChanged="Measurement_CheckedChanged" /></td></tr>
    <tr><td><asp:RadioButton ID="Measurement7" runat="server" GroupName="Measurement" SLAType="FailuresResponse" Text="Total Throughput" AutoPostBack="true" OnCheckedChanged="Measurement_CheckedChanged" /></td></tr>
</table>
