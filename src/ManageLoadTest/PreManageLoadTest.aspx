<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.PreManageLoadTest" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Button ID="btnLoadData" runat="server" CommandName="btnLoadDataClick" OnClick="btnLoadData_Click" Text="Load" style="display:none" />
    <asp:Button ID="btnReloadData" runat="server" CommandName="btnReloadDataClick" OnClick="btnLoadData_Click" Text="Reload" style="display:none" />
</asp:Content>
