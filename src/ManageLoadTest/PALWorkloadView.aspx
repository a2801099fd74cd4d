<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.PALWorkloadView" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelLogin" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="ButtonClicked">
                <Items>
                    <telerik:RadToolBarButton CommandName="SelectReport" Value="SelectReport" Text="Select Report" />
                    <telerik:RadToolBarButton CommandName="Refresh" Value="Refresh" Text="Refresh" />
                </Items>
            </telerik:RadToolBar>
            <asp:HiddenField ID="HidSelectedReportID" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblSummary" runat="server" /><asp:Label ID="lblWorkloadTitle" runat="server" Text="Production workload" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate><asp:PlaceHolder ID="ControlPlaceHolder" runat="server" /></ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelMsg" runat="server">
        <ContentTemplate><table id="tblErr" runat="server"><tr><td><asp:Label ID="lblErr" runat="server" /></td></tr></table></ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblTipsTitle" runat="server" Text="Tips" />
    <asp:UpdatePanel ID="UpdatePanelTips" runat="server"><ContentTemplate><asp:Label ID="lblTips" runat="server" /></ContentTemplate></asp:UpdatePanel>
</asp:Content>
