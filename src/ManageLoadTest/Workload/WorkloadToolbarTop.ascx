<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.WorkloadToolbarTop" %>
<telerik:RadToolBar ID="groupsToolbartop" runat="server">
    <Items>
        <telerik:RadToolBarButton ID="btnOptions" runat="server" Value="options" Text="Options" PostBack="false" />
        <telerik:RadToolBarButton ID="btnHelp" runat="server" Value="help" Text="Help" PostBack="false" />
    </Items>
</telerik:RadToolBar>
