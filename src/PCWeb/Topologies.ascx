<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Topologies" %>
<%@ Register TagPrefix="uc" TagName="TopologiesTree" Src="~/PCWeb/TopologiesTree.ascx" %>
<telerik:RadSplitter ID="RadSplitterTreeVsPreview" runat="server">
    <telerik:RadPane ID="RadPaneTopologyPlanTree" runat="server"><uc:TopologiesTree ID="TopologiesTreeControl" runat="server" /></telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitBarMiddle" runat="server" />
    <telerik:RadPane ID="RadPaneTopologyPreview" runat="server">
        <telerik:RadToolBar ID="DesignEditTopologyToolbar" runat="server"><Items><telerik:RadToolBarButton Text="Design" Value="Design" PostBack="false" /><telerik:RadToolBarButton Text="Edit" Value="Edit" PostBack="false" /></Items></telerik:RadToolBar>
        <div id="topologyDesigner"></div>
    </telerik:RadPane>
</telerik:RadSplitter>
<asp:HiddenField ID="hidTopologyId" runat="server" />
