<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.PALReportSelectionDialog" %>
<%@ Register TagPrefix="uc" TagName="PALReportsTree" Src="~/PCWeb/PALReportsTree.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanel1" runat="server">
        <ContentTemplate>
            <uc:PALReportsTree ID="tree" runat="server" TridLinksEnabled="false" IsSelectedIndexChangeFromService="true" DisableFolderSelection="true" />
            <asp:HiddenField ID="hidTreeSelectedReport" runat="server" OnValueChanged="hidTreeSelectedReport_ValueChanged" />
            <asp:HiddenField ID="hidTreeSelectedReportName" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClientClick="return selectPALReport();" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
