<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Hosts.HostServices" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
        <Items>
            <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
        </Items>
    </telerik:RadToolBar>
    <telerik:RadGrid ID="gridView" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                <telerik:GridBoundColumn UniqueName="DisplayName" DataField="DisplayName" HeaderText="Display name" />
                <telerik:GridBoundColumn UniqueName="Status" DataField="Status" HeaderText="Status" />
                <telerik:GridBoundColumn UniqueName="StartupType" DataField="StartupType" HeaderText="Startup type" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Table ID="ServerErrorPage" runat="server">
        <asp:TableRow><asp:TableCell><asp:Label ID="lblErrorTitle" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lblError" runat="server" /></asp:TableCell></asp:TableRow>
    </asp:Table>
</asp:Content>
