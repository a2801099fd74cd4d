<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CrudTestSet" %>
<%@ Register TagPrefix="uc" TagName="TestSetsTree" Src="~/PCWeb/TestSetTree.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblDescription" runat="server" />
    <div id="divTestSetTree" runat="server">
        <uc:TestSetsTree ID="TestSetTreeControl" runat="server" />
    </div>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <asp:HiddenField ID="HidSelectedTestSetId" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
</asp:Content>
