<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.TrendSettings" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="panelTrendSettings" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <asp:Label ID="lblAutomaticTrending" runat="server" Text="Automatic trending:" />
        <asp:Label ID="spanAtOn" runat="server" Text="On" />
        <asp:Label ID="spanAtOff" runat="server" Text="Off" />
        <asp:HiddenField ID="hidAtState" runat="server" />
        <asp:Label ID="lblReport" runat="server" Text="Report:" />
        <telerik:RadComboBox ID="ddReports" runat="server" />
        <asp:TextBox ID="txtNewReportName" runat="server" MaxLength="50" />
        <asp:CheckBox ID="chkCreateNewReport" runat="server" Text="Create a new report" AutoPostBack="true" OnCheckedChanged="chkCreateNewReport_CheckedChanged" />
        <asp:Label ID="lblRangeToTrend" runat="server" Text="Range to trend:" />
        <asp:RadioButtonList ID="rblTrendOption" runat="server" AutoPostBack="true">
            <asp:ListItem Text="Whole run" Value="0" />
            <asp:ListItem Text="Part of the run" Value="1" />
        </asp:RadioButtonList>
        <asp:Label ID="lblStartTimePrefix" runat="server" Text="From" />
        <asp:TextBox ID="txtTrendedRangeStartTime" runat="server" />
        <ajaxToolkit:MaskedEditExtender ID="mskTrendedRangeStartTime" runat="server" TargetControlID="txtTrendedRangeStartTime" />
        <asp:Label ID="lblEndTimePrefix" runat="server" Text="to" />
        <asp:TextBox ID="txtTrendedRangeEndTime" runat="server" />
        <ajaxToolkit:MaskedEditExtender ID="mskTrendedRangeEndTime" runat="server" TargetControlID="txtTrendedRangeEndTime" />
        <asp:Label ID="lblEndTimeSuffix" runat="server" Text="(hh:mm)" />
        <asp:Label ID="lblMaxRunsInReport" runat="server" Text="Maximum runs in the report:" />
        <asp:TextBox ID="txtMaxRunsInReport" runat="server" />
        <asp:Label ID="lblActionOnMaxRuns" runat="server" Text="When the maximum is reached:" />
        <asp:RadioButtonList ID="rblMaxRunsAction" runat="server">
            <asp:ListItem Text="Delete the first run" Value="0" />
            <asp:ListItem Text="Do not publish" Value="1" />
        </asp:RadioButtonList>
        <asp:Label ID="noteBold" runat="server" Text="Note:" />
        <asp:Label ID="lblNote" runat="server" Text="Runs are trended when they are collated." />
        <site:HelpButton ID="HelpButton2" runat="server" Text="Help" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.parent.$scope.close({});return false;" />
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
