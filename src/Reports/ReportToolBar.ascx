<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.ReportToolBar" %>
<div>
    <asp:ImageButton ID="btnExport2PDF" runat="server" AlternateText="PDF" OnClientClick="return exportCloudReport('PDF');" />
    <asp:ImageButton ID="btnExport2CSV" runat="server" AlternateText="CSV" OnClientClick="return exportCloudReport('CSV');" />
    <asp:ImageButton ID="btnHelp" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Help" />
</div>
