<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PALReports" %>
<%@ Register TagPrefix="uc" TagName="PALReportsTree" Src="~/PCWeb/PALReportsTree.ascx" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton CommandName="New" Value="New" PostBack="false" />
        <telerik:RadToolBarButton CommandName="NewFolder" Value="NewFolder" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Duplicate" Value="Duplicate" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Edit" Value="Edit" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Delete" Value="Delete" />
        <telerik:RadToolBarButton CommandName="Cut" Value="Cut" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Paste" Value="Paste" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:Button ID="btnReload" runat="server" Text="Reload" OnClick="btnReload_Click" />
<uc:PALReportsTree ID="PALReportsTree" runat="server" TridLinksEnabled="true" TridClientEventsEnabled="true" />
