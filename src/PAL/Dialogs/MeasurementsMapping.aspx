<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.MeasurementsMapping" %>
<%@ Register TagPrefix="pal" TagName="MeasurementsMappingControl" Src="~/PAL/Dialogs/MeasurementsMappingControl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" OnTabClick="RadTabStrip1_TabClick">
                <Tabs>
                    <telerik:RadTab Text="Monitored hosts" Value="MappingControlMonitoredHosts" PageViewID="PageViewMonitoredHosts" Selected="true" />
                    <telerik:RadTab Text="Monitors" Value="MappingControlMonitors" PageViewID="PageViewMonitors" />
                </Tabs>
            </telerik:RadTabStrip>
            <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
                <telerik:RadPageView ID="PageViewMonitoredHosts" runat="server">
                    <pal:MeasurementsMappingControl ID="MappingControlMonitoredHosts" runat="server" ControlMappingType="MonitoredHosts" />
                </telerik:RadPageView>
                <telerik:RadPageView ID="PageViewMonitors" runat="server">
                    <pal:MeasurementsMappingControl ID="MappingControlMonitors" runat="server" ControlMappingType="Measurement" />
                </telerik:RadPageView>
            </telerik:RadMultiPage>
            <asp:HiddenField ID="hidChosenTab" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
