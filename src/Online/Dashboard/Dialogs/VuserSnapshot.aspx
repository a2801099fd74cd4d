<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.VuserSnapshot" Title="Vuser Snapshot" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server" />
