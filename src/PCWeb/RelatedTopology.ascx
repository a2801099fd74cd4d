<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.RelatedTopology" %>
<%@ Register TagPrefix="pc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<asp:UpdatePanel ID="_uiPreviewUpdatePanel" runat="server"><ContentTemplate>
    <telerik:RadToolBar ID="toolbar" runat="server">
        <Items>
            <telerik:RadToolBarButton Text="Zoom in" Value="ZoomIn" PostBack="false" />
            <telerik:RadToolBarButton Text="Zoom out" Value="ZoomOut" PostBack="false" />
            <telerik:RadToolBarButton Text="Fit" Value="Fit" PostBack="false" />
        </Items>
    </telerik:RadToolBar>
    <asp:Label ID="lblFilter" runat="server" />
    <asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg1" runat="server" /></asp:Panel>
    <table id="view" runat="server"><tr><td><div id="topologyPreview"></div></td></tr></table>
    <asp:HiddenField ID="_uiTopologyId" runat="server" />
    <asp:HiddenField ID="_uiTopologyName" runat="server" />
    <pc:PostBackCommandButton ID="_uiCommandButton" runat="server" />
</ContentTemplate></asp:UpdatePanel>
