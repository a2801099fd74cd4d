<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.AssignScript" %>
<%@ Register TagPrefix="uc" TagName="TestPlanTree" Src="~/PCWeb/TestPlanTree.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <div id="divTestPlanTree" runat="server">
        <uc:TestPlanTree ID="TestPlanTreeControl" runat="server" />
    </div>
    <asp:HiddenField ID="HidSelectedScriptId" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
