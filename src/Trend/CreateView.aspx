<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.CreateView" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:SiteMapPath ID="SiteMapPath1" runat="server" />
</asp:Content>
