<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.TopologyTreeSelectionControl" %>
<asp:Panel ID="EntityTreePanel" runat="server">
    <asp:UpdatePanel ID="UpdatePanelToolbar" runat="server">
        <ContentTemplate>
            <asp:ImageButton ID="SelectEntityBtn" runat="server" />
            <asp:ImageButton ID="_imgRefresh" runat="server" />
            <asp:ImageButton ID="CloseEntitySelectionPanelBtn" runat="server" />
            <asp:Label ID="filterLabel" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadAjaxLoadingPanel ID="TreeLoadingPanel" runat="server" />
    <telerik:RadAjaxPanel ID="RadAjaxTreePanel" runat="server">
        <asp:UpdatePanel ID="SelectEntityTreeUpdatePanel" runat="server" UpdateMode="Conditional">
            <ContentTemplate><telerik:RadTreeView ID="EntityTreeView" runat="server" OnNodeExpand="EntityTreeView_NodeExpand" /></ContentTemplate>
        </asp:UpdatePanel>
    </telerik:RadAjaxPanel>
</asp:Panel>
<ajaxToolkit:CollapsiblePanelExtender ID="EntityTreeCollapsible" runat="server" TargetControlID="EntityTreePanel" />
