<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.PALMenuControl" %>
<telerik:RadAjaxManagerProxy ID="RadAjaxManagerProxy1" runat="server" />
<div id="webPartOptions">
    <asp:ImageButton ID="imgEditMeasurement" runat="server" OnClientClick="HideWebPartOptions();SelectMeasurements();return false;" /> <asp:Label ID="lblWebPartOptionSelectMeasurements" runat="server" Text="Select measurements" />
    <asp:ImageButton ID="imgEditView" runat="server" OnClientClick="return false;" /> <asp:Label ID="lblWebPartOptionEditDisplaySetting" runat="server" Text="Display settings" />
    <asp:ImageButton ID="imgEditViewTitle" runat="server" OnClientClick="return false;" /> <asp:Label ID="lblWebPartOptionEditViewTitle" runat="server" Text="Rename" />
    <asp:ImageButton ID="imgCompareToBaseline" runat="server" OnClick="imgChangeCompare_Click" /> <asp:Label ID="lblCompareToBaseline" runat="server" Text="Compare to baseline" />
    <asp:ImageButton ID="imgCompareToPrevious" runat="server" OnClick="imgChangeCompare_Click" /> <asp:Label ID="lblCompareToPrevious" runat="server" Text="Compare to previous" />
    <asp:ImageButton ID="imgShowDiffNumberMode" runat="server" OnClick="imgShowDiffNumber_Click" /> <asp:Label ID="lblShowDiffNumberMode" runat="server" Text="Show difference as a number" />
    <asp:ImageButton ID="imgShowDiffercentageMode" runat="server" OnClick="imgShowDiffPercentage_Click" /> <asp:Label ID="lblShowDiffPercentageMode" runat="server" Text="Show difference in percent" />
    <asp:ImageButton ID="imgDontShowDiff" runat="server" OnClick="imgDontShowDiff_Click" /> <asp:Label ID="lblDoNotShowDifference" runat="server" Text="Do not show the difference" />
    <asp:ImageButton ID="imgColorView" runat="server" OnClick="imgColorView_Click" /> <asp:Label ID="lblColorView" runat="server" Text="Colours" />
    <asp:ImageButton ID="imgShow3DMode" runat="server" OnClick="imgShow3DMode_Click" /> <asp:Label ID="lblShow3DMode" runat="server" Text="3D" />
    <asp:ImageButton ID="imgShowValues" runat="server" OnClick="imgShowValues_Click" /> <asp:Label ID="lblShowValues" runat="server" Text="Show values" />
    <asp:PlaceHolder ID="hideCSV" runat="server">
        <asp:ImageButton ID="imgExportCSV" runat="server" OnClick="imgExportCVS_Click" /> <asp:Label ID="lblExporttoCSV" runat="server" Text="Export to CSV" />
    </asp:PlaceHolder>
    <asp:ImageButton ID="imgDeleteView" runat="server" OnClick="imgDeleteView_Click" /> <asp:Label ID="lblDeleteThisView" runat="server" Text="Delete this view" />
</div>
