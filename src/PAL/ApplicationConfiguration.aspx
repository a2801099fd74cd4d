<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationConfiguration" %>
<%@ Register TagPrefix="uc" TagName="ApplicationConfigurationTab" Src="~/PAL/ApplicationConfigurationTab.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <uc:ApplicationConfigurationTab ID="AppConfiguration" runat="server" />
</asp:Content>
