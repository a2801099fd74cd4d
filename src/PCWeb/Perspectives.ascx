<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Perspectives" %>
<telerik:RadPanelBar ID="RadPanelBarSysytem" runat="server">
    <Items>
        <telerik:RadPanelItem Text="System Perspectives" Value="SystemPerspectives" Expanded="true"><ContentTemplate><asp:Table ID="SystemPerspectivesList" runat="server" /></ContentTemplate></telerik:RadPanelItem>
        <telerik:RadPanelItem Text="Classic Views" Value="ClassicView"><ContentTemplate><asp:Table ID="ClassicViewList" runat="server" /></ContentTemplate></telerik:RadPanelItem>
    </Items>
</telerik:RadPanelBar>
<telerik:RadPanelBar ID="RadPanelBarUser" runat="server">
    <Items>
        <telerik:RadPanelItem Text="My Perspectives" Value="UserPerspectives" Expanded="true"><ContentTemplate><asp:Table ID="UserPerspectivesList" runat="server" /><asp:ImageButton ID="btnDeletePerspective" runat="server" AlternateText="Delete perspective" OnClick="btnDeletePerspective_Click" /></ContentTemplate></telerik:RadPanelItem>
    </Items>
</telerik:RadPanelBar>
