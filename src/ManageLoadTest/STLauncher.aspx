<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.STLauncher" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server" />
