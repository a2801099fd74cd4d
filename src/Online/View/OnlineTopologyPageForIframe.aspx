<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.View.OnlineTopologyPageForIframe" Title="Topology" %>
<%@ Register TagPrefix="uc" TagName="OnlineTopologyPreviewControl" Src="~/Online/View/OnlineTopologyPreviewControl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <uc:OnlineTopologyPreviewControl ID="OnlineTopologyControl" runat="server" />
</asp:Content>
