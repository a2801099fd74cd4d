<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PALDataSets" %>
<%@ Register TagPrefix="uc" TagName="PALDataSetsTree" Src="~/PCWeb/PALDataSetsTree.ascx" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton CommandName="Upload" Value="Upload" PostBack="false" />
        <telerik:RadToolBarButton CommandName="NewFolder" Value="NewFolder" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Rename" Value="Rename" />
        <telerik:RadToolBarButton CommandName="Download" Value="Download" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Delete" Value="Delete" />
        <telerik:RadToolBarButton CommandName="Cut" Value="Cut" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Paste" Value="Paste" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:HiddenField ID="hidParentFolderId" runat="server" />
<uc:PALDataSetsTree ID="PALDataSetsTree" runat="server" TridLinksEnabled="true" TridClientEventsEnabled="true" />
