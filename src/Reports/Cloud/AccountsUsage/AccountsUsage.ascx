<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage.AccountsUsage" %>
<%@ Register TagPrefix="uc" TagName="StdReportFilter" Src="~/StdReportFilter.ascx" %>
<%@ Register TagPrefix="uc" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<uc:StdReportFilter ID="filter" runat="server" IsCloudReports="true" />
<asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
<uc:TabStrip ID="tabs" runat="server" />
<asp:HiddenField ID="hidViewState" runat="server" Value="Grid" />
<asp:HiddenField ID="hidTimeFrameView" runat="server" Value="Months" />
<div id="divTimeResolution" runat="server">
    <telerik:RadComboBox ID="comboTime" runat="server">
        <Items>
            <telerik:RadComboBoxItem Text="Months" Value="Months" />
            <telerik:RadComboBoxItem Text="Days" Value="Days" />
        </Items>
    </telerik:RadComboBox>
</div>
<div id="divData" runat="server">
    <asp:Label ID="lblViewMode" runat="server" Text="View" />
    <asp:ImageButton ID="btnChangeView" runat="server" OnClick="ChangeView_Click" />
    <div id="divGraphViewMode" runat="server">
        <telerik:RadComboBox ID="comboGraphViewMode" runat="server">
            <Items>
                <telerik:RadComboBoxItem Text="Credits" Value="Cost" />
                <telerik:RadComboBoxItem Text="Hosts" Value="Hosts" />
            </Items>
        </telerik:RadComboBox>
    </div>
    <div id="divContent" runat="server"></div>
    <asp:Label ID="lblTimeOfDayNote" runat="server" Text="Times are the server's." />
</div>
<div id="divMessage" runat="server" visible="false"><asp:Label ID="lblMessage" runat="server" /></div>
