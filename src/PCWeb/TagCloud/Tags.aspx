<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TagCloud.Tags" Title="Tags" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <div id="tagCloud"></div>
</asp:Content>
