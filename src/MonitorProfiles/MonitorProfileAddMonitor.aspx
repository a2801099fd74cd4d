<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.MonitorProfileAddMonitor" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePaneTitle" runat="server">
        <ContentTemplate><asp:Label ID="lblMonitorProfileContentTitle" runat="server" Text="Add monitor" /></ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="BtnGetAvailableMonitors" runat="server" Text="Get available monitors" OnClick="BtnGetAvailableMonitors_Click" />
    <asp:UpdatePanel ID="UpdatePanelAvailableMonitors" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="RadGridAvailableMonitors" runat="server" AutoGenerateColumns="false" OnNeedDataSource="RadGridAvailableMonitors_NeedDataSource">
                <MasterTableView DataKeyNames="ID,ProfileID,MonitorHdn,HelpTopicID">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Category" DataField="Category" HeaderText="Category" />
                        <telerik:GridTemplateColumn UniqueName="Monitor" HeaderText="Monitor"><ItemTemplate><asp:HyperLink ID="lnkMonitor" runat="server" Text='<%# Eval("Monitor") %>'
                            NavigateUrl='<%# string.Format("MonitorProfileEditMonitor.aspx?action=add&tech={0}&techName={1}&profile={2}&helpTopicID={3}", Eval("ID"), Eval("MonitorHdn"), Eval("ProfileID"), Eval("HelpTopicID")) %>' /></ItemTemplate></telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
