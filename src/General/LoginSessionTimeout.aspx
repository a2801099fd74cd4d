<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.General.LoginSessionTimeout" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <p><%= Translate("sessionTimedOut") %></p>
</asp:Content>
