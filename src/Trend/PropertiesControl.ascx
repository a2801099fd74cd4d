<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.PropertiesControl" %>
<asp:UpdatePanel ID="UpdatePanelPropertiesControl" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <telerik:RadToolBar ID="propertiesToolBar" runat="server" OnButtonClick="OnToolbarButtonClick">
            <Items>
                <telerik:RadToolBarButton CommandName="AddRuns" Text="Add runs" PostBack="false" />
                <telerik:RadToolBarButton CommandName="Remove" Text="Remove" />
                <telerik:RadToolBarButton CommandName="SetAsBasline" Text="Set as baseline" />
                <telerik:RadToolBarButton CommandName="OrderUp" Text="Move up" />
                <telerik:RadToolBarButton CommandName="OrderDown" Text="Move down" />
                <telerik:RadToolBarButton IsSeparator="true" />
                <telerik:RadToolBarButton CommandName="RedoPublish" Text="Publish again" />
                <telerik:RadToolBarButton CommandName="SelectColumns" Text="Select columns" PostBack="false" />
            </Items>
        </telerik:RadToolBar>
        <asp:Table ID="runsList" runat="server" />
        <asp:Label ID="lblTrendedRunInfoTitle" runat="server" Text="Run information" />
        <asp:Label ID="lblLoadTestTitle" runat="server" Text="Load test:" /> <asp:Label ID="lblLoadTestName" runat="server" />
        <asp:Label ID="lblRunUserNotesTitle" runat="server" Text="Notes:" /> <asp:Label ID="lblRunUserNotes" runat="server" />
        <asp:Label ID="lblState" runat="server" Text="State:" /> <asp:Label ID="lblStateInfo" runat="server" />
        <div id="trErrorsDiv" runat="server"><asp:Label ID="lblError" runat="server" /></div>
        <asp:Label ID="lblPercentage" runat="server" Text="Progress:" /> <asp:Label ID="lblPercentageInfo" runat="server" />
        <telerik:RadHtmlChart ID="DonutChart1" runat="server" />
        <asp:Button ID="btnRefreshRunInfo" runat="server" Text="Refresh" OnClick="btnRefreshRunInfo_Click" />
        <asp:Button ID="btnReloadAllRunsInfo" runat="server" Text="Reload runs" OnClick="btnReloadAllRunsInfo_Click" />
        <asp:Button ID="imgRedoPublish" runat="server" Text="Publish again" OnClick="imgRepublish_Click" />
        <asp:HiddenField ID="HidSelectedTrendRunID" runat="server" />
        <asp:HiddenField ID="HidSelectedRunProject" runat="server" />
        <asp:HiddenField ID="HidTrendRunIDs" runat="server" />
        <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
