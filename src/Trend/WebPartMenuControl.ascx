<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.WebPartMenuControl" %>
<div id="WebPartMenu">
    <asp:ImageButton ID="imgEditMeasurement" runat="server" OnClientClick="SelectMeasurements();return false;" /><asp:Label ID="lblWebPartOptionSelectMeasurements" runat="server" Text="Select measurements" />
    <asp:ImageButton ID="imgEditTrendView" runat="server" OnClientClick="EditTrendView();return false;" /><asp:Label ID="lblWebPartOptionEditDisplaySetting" runat="server" Text="Change view type" />
    <asp:ImageButton ID="imgEditTrendViewTitle" runat="server" OnClientClick="EditTrendViewTitle();return false;" /><asp:Label ID="lblWebPartOptionEditTrendViewTitle" runat="server" Text="Rename view" />
    <asp:ImageButton ID="imgCompareToBaseline" runat="server" OnClick="imgChangeCompare_Click" /><asp:Label ID="lblCompareToBaseline" runat="server" Text="Compare to baseline" />
    <asp:ImageButton ID="imgCompareToPrevious" runat="server" OnClick="imgChangeCompare_Click" /><asp:Label ID="lblCompareToPrevious" runat="server" Text="Compare to previous" />
    <asp:ImageButton ID="imgShowDiffNumberMode" runat="server" OnClick="imgShowDiffNumber_Click" /><asp:Label ID="lblShowDiffNumberMode" runat="server" Text="Show difference as number" />
    <asp:ImageButton ID="imgShowDiffercentageMode" runat="server" OnClick="imgShowDiffPercentage_Click" /><asp:Label ID="lblShowDiffPercentageMode" runat="server" Text="Show difference as percentage" />
    <asp:ImageButton ID="imgDontShowDiff" runat="server" OnClick="imgDontShowDiff_Click" /><asp:Label ID="lblDoNotShowDifference" runat="server" Text="Do not show difference" />
    <asp:ImageButton ID="imgColorTrends" runat="server" OnClick="imgColorTrend_Click" /><asp:Label ID="lblColorTrends" runat="server" Text="Color trends" />
    <asp:ImageButton ID="imgShow3DMode" runat="server" OnClick="imgShow3DMode_Click" /><asp:Label ID="lblShow3DMode" runat="server" Text="3D" />
    <asp:ImageButton ID="imgShowValues" runat="server" OnClick="imgShowValues_Click" /><asp:Label ID="lblShowValues" runat="server" Text="Show values" />
    <asp:ImageButton ID="imgExportCSV" runat="server" OnClick="imgExportCVS_Click" /><asp:Label ID="lblExporttoCSV" runat="server" Text="Export to CSV" />
    <asp:ImageButton ID="imgDeleteView" runat="server" OnClick="imgDeleteView_Click" /><asp:Label ID="lblDeleteThisTrendView" runat="server" Text="Delete view" />
</div>
