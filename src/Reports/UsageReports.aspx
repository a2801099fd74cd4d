<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Report" %>
<%@ Register TagPrefix="uc" TagName="ReportToolBar" Src="~/Reports/ReportToolBar.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanel" runat="server">
        <ContentTemplate>
            <div id="divReport" runat="server">
                <h1><asp:Label ID="lblReportTitle" runat="server" /></h1>
                <p><asp:Label ID="lblReportSubTitle" runat="server" /></p>
                <uc:ReportToolBar ID="ReportToolbar" runat="server" />
                <telerik:RadMultiPage ID="radMultiPage" runat="server" SelectedIndex="0">
                    <telerik:RadPageView ID="radPageView" runat="server" />
                </telerik:RadMultiPage>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
