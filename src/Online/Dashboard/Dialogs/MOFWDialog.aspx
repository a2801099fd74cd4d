<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/OnlineHostAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.MOFWDialog" Title="Monitors over Firewall" %>
<asp:Content ContentPlaceHolderID="HostContent" runat="server" />
