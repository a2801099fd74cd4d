<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationConfigurationTab" %>
<%@ Register TagPrefix="uc" TagName="DataSetGeneralDetails" Src="~/PAL/DataSetGeneralDetails.ascx" %>
<%@ Register TagPrefix="uc" TagName="ApplicationConfiguration" Src="~/PAL/ApplicationConfiguration.ascx" %>
<asp:Label ID="lblTitle" runat="server" Text="Data set" />
<telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
    <Tabs>
        <telerik:RadTab Text="General" Value="General" Selected="true" />
        <telerik:RadTab Text="Configuration" Value="Configuration" />
    </Tabs>
</telerik:RadTabStrip>
<telerik:RadMultiPage ID="RadMultiPage1" runat="server">
    <telerik:RadPageView ID="PageViewGeneral" runat="server">
        <uc:DataSetGeneralDetails ID="DataSetGeneralDetailsPage" runat="server" />
    </telerik:RadPageView>
    <telerik:RadPageView ID="PageViewConfiguration" runat="server">
        <uc:ApplicationConfiguration ID="ApplicationConfigurationPage" runat="server" />
    </telerik:RadPageView>
</telerik:RadMultiPage>
