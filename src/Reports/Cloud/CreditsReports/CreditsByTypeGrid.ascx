<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports.CreditsByTypeGrid" %>
<telerik:RadGrid ID="reportGrid" runat="server" AutoGenerateColumns="false" ShowFooter="true">
    <MasterTableView DataKeyNames="PROJ_UID_COLUMN" />
</telerik:RadGrid>
<asp:Button ID="btnExport2PDF" runat="server" Text="PDF" OnClick="btnExport2PDF_Click" style="display: none" />
<asp:Button ID="btnExport2CSV" runat="server" Text="CSV" OnClick="btnExport2CSV_Click" style="display: none" />
