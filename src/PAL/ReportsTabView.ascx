<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ReportsTab" %>
<asp:Label ID="SelectReport" runat="server" Text="Reports that use the data set:" />
<telerik:RadComboBox ID="RadComboBoxSelectReport" runat="server" />
<telerik:RadToolBar ID="toolbar1" runat="server">
    <Items>
        <telerik:RadToolBarButton CommandName="MoreDetails" Text="More details" PostBack="false" />
        <telerik:RadToolBarButton CommandName="CreateNew" Text="Create new report" PostBack="false" />
    </Items>
</telerik:RadToolBar>
