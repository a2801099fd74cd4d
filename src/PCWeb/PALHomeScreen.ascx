<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PALHomeScreen" %>
<%@ Register TagPrefix="uc" TagName="PALPlanTree" Src="~/PCWeb/Pal/PALPlanTree.ascx" %>
<telerik:RadSplitter ID="RadSplitterTreeVsPreview" runat="server">
    <telerik:RadPane ID="RadPaneTestPlanTree" runat="server"><uc:PALPlanTree ID="PALPlanTreeControl" runat="server" /></telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitBarMiddle" runat="server" />
    <telerik:RadPane ID="RadPaneTestPreview" runat="server"><div id="palDataSetPreview"></div></telerik:RadPane>
</telerik:RadSplitter>
