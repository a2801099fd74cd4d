<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/TopologyPreviewAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.Online.OnlineTopologyPreviewPage" Title="Topology" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updPreviewPageBody" runat="server">
        <ContentTemplate>
            <wc:PostBackCommandButton ID="_uiCommandButton" runat="server" CommandName="zoom" />
            <wc:PostBackCommandButton ID="_uiGeneralCommandButton" runat="server" CommandName="fitcontents" />
            <asp:HiddenField ID="_hidInitialZoomLevel" runat="server" />
            <asp:HiddenField ID="_hidPageHeight" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="MissingMonitors" runat="server" Text="Some monitors of the topology are missing." Visible="false" />
    <asp:UpdatePanel ID="updPanelEmptyTopology" runat="server" Visible="false">
        <ContentTemplate>
            <div id="divTopologyEmpty" runat="server"><asp:Label ID="NoTopology" runat="server" Text="The run has no topology." /></div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updPanelNodeClick" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
</asp:Content>
