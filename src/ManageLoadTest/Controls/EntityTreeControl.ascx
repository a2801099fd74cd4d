<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.EntityTreeControl" %>
<asp:Panel ID="EntityTreePanel" runat="server">
    <div id="divLableTree" runat="server" style="<%# DisplayTreeHeader %>">
        <asp:Label ID="lblTreePaneTitle" runat="server" />
    </div>
    <asp:UpdatePanel ID="UpdatePanelTreeToolbar" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="treeSelectionToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton ID="toolApplySelection" runat="server" CommandName="ApplySelection" Text="Apply" />
                    <telerik:RadToolBarButton ID="toolCreateMonitorProfile" runat="server" CommandName="CreateMonitorProfile" Visible="false" PostBack="false" />
                    <telerik:RadToolBarButton ID="toolCreateMonitorProfileOFW" runat="server" CommandName="CreateMonitorProfileOFW" Visible="false" PostBack="false" />
                    <telerik:RadToolBarButton ID="toolEditMonitorProfile" runat="server" CommandName="EditMonitorProfile" Visible="false" PostBack="false" />
                    <telerik:RadToolBarButton ID="toolRefresh" runat="server" CommandName="Refresh" Text="Refresh" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadTextBox ID="EntityFilterTextBox" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelEntityTree" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadTreeView ID="EntityTreeView" runat="server" OnNodeDrop="EntityTreeView_NodeDrop" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
<ajaxToolkit:CollapsiblePanelExtender ID="EntityTreeCollapsible" runat="server" TargetControlID="EntityTreePanel" />
