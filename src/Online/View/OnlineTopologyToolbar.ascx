<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.OnlineTopologyToolbar" %>
<asp:UpdatePanel ID="UpdatePanelToolBar" runat="server">
    <ContentTemplate>
        <telerik:RadToolBar ID="groupsToolbar" runat="server">
            <Items>
                <telerik:RadToolBarButton ID="zoomIn" runat="server" CommandName="zoomIn" Text="Zoom in" PostBack="false" />
                <telerik:RadToolBarButton ID="zoomOut" runat="server" CommandName="zoomOut" Text="Zoom out" PostBack="false" />
                <telerik:RadToolBarButton ID="fit" runat="server" CommandName="fit" Text="Fit" PostBack="false" />
                <telerik:RadToolBarButton ID="seperator" runat="server" IsSeparator="true" />
                <telerik:RadToolBarButton ID="editmonitors" runat="server" CommandName="editmonitors" Text="Edit monitors" PostBack="false" />
            </Items>
        </telerik:RadToolBar>
    </ContentTemplate>
</asp:UpdatePanel>
