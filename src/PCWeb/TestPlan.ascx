<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestPlan" %>
<%@ Register TagPrefix="uc" TagName="TestPlanTree" Src="~/PCWeb/TestPlanTree.ascx" %>
<%@ Register TagPrefix="uc" TagName="Attachments" Src="~/PCWeb/Attachments/Attachments.ascx" %>
<%@ Register TagPrefix="uc" TagName="LastRuns" Src="~/PCWeb/LastRuns.ascx" %>
<%@ Register TagPrefix="uc" TagName="RunsTrend" Src="~/PCWeb/RunsTrend.ascx" %>
<%@ Register TagPrefix="uc" TagName="TestHistory" Src="~/PCWeb/TestHistory.ascx" %>
<%@ Register TagPrefix="tp" Namespace="IXVEVO.PC.Web.UI.UserSite.PCWeb.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<telerik:RadSplitter ID="RadSplitterTreeVsPreview" runat="server">
    <telerik:RadPane ID="RadPaneTestPlanTree" runat="server"><uc:TestPlanTree ID="TestPlanTreeControl" runat="server" /></telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitBarMiddle" runat="server" />
    <telerik:RadPane ID="RadPaneTestPreview" runat="server">
        <div id="divTabStrip" runat="server"><tp:TabStrip ID="TestPlanViews" runat="server" /></div>
        <telerik:RadMultiPage ID="TestPlanPages" runat="server">
            <telerik:RadPageView ID="pagePreview" runat="server">
                <telerik:RadToolBar ID="TestPreviewToolBar" runat="server">
                    <Items>
                        <telerik:RadToolBarButton Text="Edit" Value="Edit" PostBack="false" />
                        <telerik:RadToolBarButton Text="Run" Value="Run" PostBack="false" />
                    </Items>
                </telerik:RadToolBar>
            </telerik:RadPageView>
            <telerik:RadPageView ID="pageTestAttachments" runat="server"><uc:Attachments ID="Attachments" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="pageTestRuns" runat="server"><uc:LastRuns ID="LastRunsControl" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="pageRunsTrend" runat="server"><uc:RunsTrend ID="RunsTrend" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="pageTestHistory" runat="server"><uc:TestHistory ID="TestHistory" runat="server" /></telerik:RadPageView>
        </telerik:RadMultiPage>
    </telerik:RadPane>
</telerik:RadSplitter>
<asp:HiddenField ID="HidSelectedTabIndex" runat="server" />
