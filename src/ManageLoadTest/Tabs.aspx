<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Tabs" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadTabStrip ID="TabsStrip1" runat="server" />
    <div id="divPageContent" runat="server">
        <iframe id="frmTab" name="frmTab" style="width:100%;height:90%;<%= topologyContentStyle %>"></iframe>
    </div>
</asp:Content>
