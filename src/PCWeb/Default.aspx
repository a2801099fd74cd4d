<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Default" %>
<%@ Register TagPrefix="pc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<%@ Register TagPrefix="uc" TagName="Toolbar" Src="~/PCWeb/Toolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="Perspectives" Src="~/PCWeb/Perspectives.ascx" %>
<%@ Register TagPrefix="uc" TagName="AddItems" Src="~/PCWeb/AddItems.ascx" %>
<%@ Register TagPrefix="uc" TagName="ItemMenuControl" Src="~/PCWeb/ItemMenuControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectColumns" Src="~/PCWeb/SelectColumns.ascx" %>
<%@ Register TagPrefix="uc" TagName="UpdateWebPageContainer" Src="~/PCWeb/UpdateWebPageContainer.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <telerik:RadWindow ID="SelectColumnsPopup" runat="server">
        <ContentTemplate><uc:SelectColumns ID="SelectColumnsControl" runat="server" /></ContentTemplate>
    </telerik:RadWindow>
    <telerik:RadWindow ID="UpdateWebPageContainerPopup" runat="server"><ContentTemplate><uc:UpdateWebPageContainer ID="UpdateWebPageContainerControl" runat="server" /></ContentTemplate></telerik:RadWindow>
    <telerik:RadSplitter ID="mainSplitter" runat="server">
        <telerik:RadPane ID="upperPane" runat="server">
            <uc:Toolbar ID="ToolbarControl" runat="server" />
            <uc:Perspectives ID="PerspectivesControl" runat="server" />
            <uc:AddItems ID="AddItemsControl" runat="server" />
            <uc:ItemMenuControl ID="ItemMenu" runat="server" />
        </telerik:RadPane>
    </telerik:RadSplitter>
    <asp:Panel ID="mainContent" runat="server">
        <pc:AJAXWebPartManager ID="WebPartManager1" runat="server" />
        <asp:Table ID="LayoutHolder" runat="server" />
    </asp:Panel>
    <asp:HiddenField ID="refresh" runat="server" />
    <asp:HiddenField ID="HidActiveWebPartID" runat="server" />
    <asp:HiddenField ID="hidAddtoPage" runat="server" />
    <asp:HiddenField ID="hidRemoveFromPage" runat="server" />
    <asp:HiddenField ID="HidClientWidth" runat="server" />
    <asp:HiddenField ID="HidClientHeigth" runat="server" />
    <asp:HiddenField ID="hidIsUserPerspective" runat="server" />
    <asp:HiddenField ID="hidTemplateFilterType" runat="server" />
    <asp:HiddenField ID="hidQCUrl" runat="server" />
    <asp:HiddenField ID="hidDirtyWebParts" runat="server" />
    <asp:TextBox ID="UserDockingStyle" runat="server" OnTextChanged="DockingStyle_TextChanged" />
    <telerik:RadNumericTextBox ID="dummyNumeric" runat="server" />
</asp:Content>
