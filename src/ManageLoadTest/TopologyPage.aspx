<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/EntityTreeSelectionAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.TopologyPage" %>
<%@ Register TagPrefix="uc" TagName="EntityTreeControl" Src="~/ManageLoadTest/Controls/EntityTreeControl.ascx" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="ToolbarPlaceHolder" runat="server">
    <telerik:RadToolBar ID="groupsToolbar" runat="server">
        <Items>
            <telerik:RadToolBarButton ID="associateTopology" runat="server" Text="Select topology" PostBack="false" />
            <telerik:RadToolBarButton ID="disassociateTopology" runat="server" Text="Remove topology" PostBack="false" />
            <telerik:RadToolBarButton IsSeparator="true" />
            <telerik:RadToolBarButton ID="zoomIn" runat="server" Text="Zoom in" PostBack="false" />
            <telerik:RadToolBarButton ID="zoomOut" runat="server" Text="Zoom out" PostBack="false" />
            <telerik:RadToolBarButton ID="fit" runat="server" Text="Fit" PostBack="false" />
        </Items>
    </telerik:RadToolBar>
</asp:Content>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="GroupsSchedularWindowManager" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelTopology" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:HiddenField ID="hidTopologyId" runat="server" />
            <wc:PostBackCommandButton ID="_uiCommandButton" runat="server" CommandName="SetTopologyId" />
            <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
<asp:Content ContentPlaceHolderID="EntityTreeSelection" runat="server">
    <uc:EntityTreeControl ID="_uiTopologyTreeSelectionControl" runat="server" RootId="1" EntityTreeTitle="Topologies"
        EntityTreeBL="IXVEVO.PC.BL.Tree.ITopologiesTreeBL, IXVEVO.PC.BL" WebServicePath="~/ManageLoadTest/TopologyPage.aspx" WebServiceMethod="GetNodes" />
</asp:Content>
