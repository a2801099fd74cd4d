<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/TopologyPreviewAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Topology.topologyPreviewer" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <div id="topologyPreview"></div>
</asp:Content>
