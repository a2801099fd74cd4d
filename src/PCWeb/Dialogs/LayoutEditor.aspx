<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.LayoutEditor" Title="Layout" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadDockLayout ID="verticalLayoutTwoColumns" runat="server">
        <telerik:RadDockZone ID="zoneVerticalLeft" runat="server" UniqueName="Vertical_Left" />
        <telerik:RadDockZone ID="zoneVerticalright" runat="server" UniqueName="Vertical_Right" />
    </telerik:RadDockLayout>
    <asp:Button ID="saveButton" runat="server" Text="Save" OnClick="SaveLayout" />
</asp:Content>
