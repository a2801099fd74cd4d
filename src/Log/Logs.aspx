<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Log.Logs" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadToolBar ID="RadToolBar1" runat="server" OnButtonClick="RadToolBar1_ButtonClick">
        <Items>
            <telerik:RadToolBarButton Value="LF_IIS" Text="Web server log" />
            <telerik:RadToolBarButton Value="LF_ME" Text="Data processing log" />
            <telerik:RadToolBarButton Value="LF_Configurator" Text="Configuration log" />
            <telerik:RadToolBarButton Value="LF_OTA" Text="Test management log" />
            <telerik:RadToolBarButton Value="DL_Error" Text="Log errors only" />
            <telerik:RadToolBarButton Value="DL_Debug" Text="Log debug messages" />
            <telerik:RadToolBarButton Value="Export2Excel" Text="Export to Excel" />
        </Items>
    </telerik:RadToolBar>
    <telerik:RadGrid ID="list" runat="server" AllowPaging="true" PageSize="50" AutoGenerateColumns="false" OnItemDataBound="RadGrid1_ItemDataBound">
        <MasterTableView DataKeyNames="Type">
            <Columns>
                <telerik:GridBoundColumn UniqueName="Type" DataField="Type" HeaderText="Type" />
                <telerik:GridBoundColumn UniqueName="Message" DataField="Message" HeaderText="Message" HtmlEncode="false" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
</asp:Content>
