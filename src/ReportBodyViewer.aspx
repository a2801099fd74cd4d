<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplateReportingEx.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ReportBodyViewer" %>
<%@ Register TagPrefix="rsweb" Namespace="Microsoft.Reporting.WebForms" Assembly="Microsoft.Reporting.WebForms" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <div id="divContent" runat="server">
        <rsweb:ReportViewer ID="repViewer" runat="server" />
        <asp:HiddenField ID="hidHasData" runat="server" />
    </div>
    <div id="divMessage" runat="server" style="display: none">
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Label ID="InsufficientLabel" runat="server" Visible="false" />
        <asp:Label ID="SetFilterLabel" runat="server" Visible="false" />
    </div>
</asp:Content>
