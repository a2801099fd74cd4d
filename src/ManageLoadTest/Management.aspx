<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Management" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="RadWindowManagerDLT" runat="server" />
    <iframe id="frmTabs" name="frmTabs" src="Tabs.aspx?testID=<%= TestId %>" style="width:100%;height:85%"></iframe>
    <iframe id="frmActions" name="frmActions" src="Actions.aspx?testID=<%= TestId %>&amp;StartRun=<%= StartRun %>" style="width:100%;height:60px"></iframe>
</asp:Content>
