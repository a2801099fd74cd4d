<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ReportingEx.UsageReports" %>
<%@ Register TagPrefix="uc" TagName="ProjectReports" Src="~/PCWeb/ProjectReports.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadSplitter ID="splitReports" runat="server">
        <telerik:RadPane ID="pnlTrendingReports" runat="server">
            <uc:ProjectReports ID="ProjectReports" runat="server" />
        </telerik:RadPane>
    </telerik:RadSplitter>
</asp:Content>
