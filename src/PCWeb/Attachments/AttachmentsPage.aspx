<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments.AttachmentsPage" %>
<%@ Register TagPrefix="uc" TagName="WorkloadToolbarTop" Src="~/ManageLoadTest/Workload/WorkloadToolbarTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="Attachments" Src="~/PCWeb/Attachments/Attachments.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <asp:Label ID="lblTitle" runat="server" Text="Attachments" />
    <uc:WorkloadToolbarTop ID="WorkloadToolBar1" runat="server" ShowOptions="false" />
    <uc:Attachments ID="Attachments" runat="server" />
</asp:Content>
