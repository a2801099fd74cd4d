<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplateReportingEx.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ReportPageEx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <script type="text/javascript">
        var reportScreenConfig = <asp:Literal ID="strScreenConfig" runat="server" />;
        var reportFilterData = <asp:Literal ID="strFilterJSON" runat="server" />;
        var reportSelected = "<asp:Literal ID="strSelectedReport" runat="server" />";
    </script>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <h1><asp:Label ID="lblReportTitle" runat="server" /></h1>
    <p><asp:Label ID="lblReportDescr" runat="server" /></p>
    <table>
        <tr>
            <td><asp:Label ID="LabelFilter" runat="server" Text="Filter" /> <asp:Label ID="lblFilterModified" runat="server" /></td>
            <td id="filterUIPlace" runat="server"></td>
        </tr>
    </table>
    <div>
        <asp:ImageButton ID="btnExportPDF" runat="server" ImageUrl="~/Images/HPX/pdf_export_blue.png" AlternateText="PDF" OnClientClick="return false;" />
        <asp:ImageButton ID="btnExportExcel" runat="server" ImageUrl="~/Images/HPX/excel_export_blue.png" AlternateText="Excel" OnClientClick="return false;" />
        <asp:ImageButton ID="Button1" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Print" OnClientClick="return false;" />
    </div>
    <div>
        <asp:Label ID="LabelTitle" runat="server" /> <asp:Label ID="Label11" runat="server" /> <asp:Label ID="lblGeneratedLabel" runat="server" />
        <asp:Label ID="lblPage" runat="server" /> <asp:Label ID="lblPageOf" runat="server" />
    </div>
    <asp:UpdateProgress ID="updateProgress" runat="server"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
    <div id="divReport" runat="server"></div>
</asp:Content>
