<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.SimpleScriptTreeSelectionControl" %>
<telerik:RadAjaxManager ID="AjaxManager1" runat="server" />
<telerik:RadAjaxLoadingPanel ID="TreeLoadingPanel" runat="server" />
<asp:Panel ID="EntityTreePanel" runat="server">
    <asp:UpdatePanel ID="SelectEntityTreeUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate><telerik:RadTreeView ID="EntityTreeView" runat="server" OnNodeClick="EntityTreeView_Click" OnNodeExpand="EntityTreeView_NodeExpand" /></ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
