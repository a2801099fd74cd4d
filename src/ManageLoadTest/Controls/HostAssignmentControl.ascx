<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.HostAssignmentControl" %>
<asp:Label ID="lblAssignHosts" runat="server" Text="Assign load generators" />
<telerik:RadSplitter ID="mainRadSplitter" runat="server">
    <telerik:RadPane ID="groupsPane" runat="server"><asp:Label ID="lblGroups" runat="server" Text="Groups" /></telerik:RadPane>
    <telerik:RadSplitBar ID="RadSplitbar1" runat="server" />
    <telerik:RadPane ID="hostsPane" runat="server">
        <asp:Label ID="lblAssignedHosts" runat="server" Text="Load generators" />
        <telerik:RadSplitter ID="hostsRadSplitter" runat="server">
            <telerik:RadPane ID="virtualHostsPane" runat="server"><asp:Label ID="lblVirtualHosts" runat="server" Text="Automatch" /></telerik:RadPane>
            <telerik:RadSplitBar ID="RadSplitbar2" runat="server" />
            <telerik:RadPane ID="actualHostsPane" runat="server"><asp:Label ID="lblActualHosts" runat="server" Text="Specific" /></telerik:RadPane>
        </telerik:RadSplitter>
    </telerik:RadPane>
</telerik:RadSplitter>
<asp:Button ID="btnOk" runat="server" Text="OK" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
<asp:Button ID="btnHelp" runat="server" Text="Help" />
