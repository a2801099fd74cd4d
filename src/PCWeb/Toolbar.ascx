<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Toolbar" %>
<telerik:RadToolBar ID="toolbar" runat="server">
    <Items>
        <telerik:RadToolBarButton Text="Perspectives" Value="Perspectives" />
        <telerik:RadToolBarButton Text="Add Views" Value="AddViews" />
        <telerik:RadToolBarButton Text="Refresh" Value="Refresh" />
        <telerik:RadToolBarButton Text="Auto Refresh" Value="AutoRefresh" />
    </Items>
</telerik:RadToolBar>
<telerik:RadToolBar ID="toolbar2" runat="server">
    <Items>
        <telerik:RadToolBarButton Value="FilterPerspective">
            <ItemTemplate><asp:PlaceHolder ID="placeHolderSelectTestSet" runat="server" /><telerik:RadComboBox ID="ddlSelectTests" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListTests_SelectedIndexChanged" /></ItemTemplate>
        </telerik:RadToolBarButton>
        <telerik:RadToolBarButton Text="Test Set" Value="TestSetLabel" />
        <telerik:RadToolBarButton Value="TestSetIcon" />
    </Items>
</telerik:RadToolBar>
