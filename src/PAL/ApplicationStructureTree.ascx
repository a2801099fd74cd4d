<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationStructureTree" %>
<telerik:RadSplitter ID="RadSplitterTreeVsPreview" runat="server">
    <telerik:RadPane ID="RadPaneTestPlanTree" runat="server">
        <telerik:RadTreeView ID="RadTreeView1" runat="server" OnNodeClick="RadTreeView1_NodeClick" />
    </telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitBarMiddle" runat="server" />
    <telerik:RadPane ID="RadPaneTestPreview" runat="server">
        <asp:PlaceHolder ID="ControlsPlaceHolder" runat="server" />
    </telerik:RadPane>
</telerik:RadSplitter>
<asp:HiddenField ID="hidSelectedNode" runat="server" />
