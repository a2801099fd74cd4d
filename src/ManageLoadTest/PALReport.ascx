<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.PALReport" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="ButtonClicked">
    <Items>
        <telerik:RadToolBarButton CommandName="SelectReport" Value="SelectReport" Text="Select Report" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:HiddenField ID="HidSelectedReportID" runat="server" />
