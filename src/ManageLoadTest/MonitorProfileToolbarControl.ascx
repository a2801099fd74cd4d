<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.MonitorProfileToolbarControl" %>
<asp:UpdatePanel ID="MonitorProfileToolbarUpdatePanel" runat="server">
    <ContentTemplate>
        <telerik:RadToolBar ID="monitorsToolbar" runat="server" OnButtonClick="OnButtonClick">
            <Items>
                <telerik:RadToolBarButton ID="selMP" runat="server" Text="Add monitor profile" CommandName="selectMonitorProfiles" PostBack="false" />
                <telerik:RadToolBarButton ID="selectAgent" runat="server" Text="Add monitor over firewall" CommandName="selectAgent" PostBack="false" />
                <telerik:RadToolBarButton ID="viewMonitors" runat="server" Text="View" CommandName="viewMonitors" PostBack="false" />
                <telerik:RadToolBarButton ID="disassociateMonitor" runat="server" Text="Remove" CommandName="disassociateMonitors" />
            </Items>
        </telerik:RadToolBar>
    </ContentTemplate>
</asp:UpdatePanel>
