<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.GroupsUpdateRTS" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server" />
