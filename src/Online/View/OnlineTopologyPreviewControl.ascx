<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.OnlineTopologyPreviewControl" %>
<telerik:RadToolBar ID="groupsToolbar" runat="server">
    <Items>
        <telerik:RadToolBarButton ID="zoomIn" runat="server" CommandName="zoomIn" Text="Zoom in" PostBack="false" />
        <telerik:RadToolBarButton ID="zoomOut" runat="server" CommandName="zoomOut" Text="Zoom out" PostBack="false" />
        <telerik:RadToolBarButton ID="fit" runat="server" CommandName="fit" Text="Fit" PostBack="false" />
        <telerik:RadToolBarButton ID="seperator" runat="server" IsSeparator="true" />
        <telerik:RadToolBarButton ID="editmonitors" runat="server" CommandName="editmonitors" Text="Edit monitors" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:UpdatePanel ID="UpdatePanelTopology" runat="server">
    <ContentTemplate>
        <asp:HiddenField ID="hidTopologyId" runat="server" />
        <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
        <div id="topologyDesigner"></div>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="_uiButtonUpdatePanel" runat="server">
    <ContentTemplate>
        <asp:Button ID="btnGraphSelectionChanged" runat="server" Text="Selection changed" OnClick="OnGraphSelectionChanged" style="display: none" />
    </ContentTemplate>
</asp:UpdatePanel>
