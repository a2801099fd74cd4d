<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.HostsAssignment" %>
<%@ Register TagPrefix="uc" TagName="HostAssignment" Src="~/ManageLoadTest/Controls/HostAssignmentControl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <uc:HostAssignment ID="HostAssignment" runat="server" />
</asp:Content>
