<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.AssignHostsToGroup" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxLoadingPanel ID="HostsLoadingPanel" runat="server" />
    <telerik:RadTabStrip ID="TabManager" runat="server" MultiPageID="RadMultiPage1">
        <Tabs>
            <telerik:RadTab Text="Automatch load generators" Selected="true" />
            <telerik:RadTab Text="Specific load generators" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="VirtualHostsView" runat="server">
            <telerik:RadAjaxPanel ID="RadAjaxVirtualHostsPanel" runat="server">
                <telerik:RadGrid ID="grdVirtualHosts" runat="server" AutoGenerateColumns="false" OnItemCreated="grdVirtualHosts_ItemCreated" OnItemDataBound="grdVirtualHosts_ItemDataBound"
                    OnPreRender="grdVirtualHosts_PreRender" OnItemCommand="grdVirtualHosts_ItemCommand" OnNeedDataSource="grdVirtualHosts_NeedDataSource">
                    <MasterTableView DataKeyNames="ID" CommandItemDisplay="Top">
                        <CommandItemTemplate>Add <asp:TextBox ID="tbLGsToAdd" runat="server" Text="1" /> load generators <asp:Button ID="btnAddLGs" runat="server" CommandName="AddLGs" Text="Add" /></CommandItemTemplate>
                        <Columns>
                            <telerik:GridTemplateColumn UniqueName="CheckBoxTemplateColumn">
                                <HeaderTemplate><asp:CheckBox ID="HostHeaderChkbox" runat="server" /></HeaderTemplate>
                                <ItemTemplate><asp:CheckBox ID="HostRowChkbox" runat="server" /></ItemTemplate>
                            </telerik:GridTemplateColumn>
                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                            <telerik:GridTemplateColumn UniqueName="Demands" HeaderText="Properties"><ItemTemplate><%# GetHostDemands(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                            <telerik:GridTemplateColumn UniqueName="VirtualLocations" HeaderText="Virtual location" Visible="false"><ItemTemplate><%# GetHostLocation(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                            <telerik:GridTemplateColumn UniqueName="TerminalServices" HeaderText="Terminal services"><ItemTemplate><asp:ImageButton ID="Terminal" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
                <asp:HiddenField ID="vHostSelectAllHf" runat="server" />
                <asp:Button ID="btnRefreshAfterEditDemands" runat="server" OnClick="btnRefreshAfterEditDemands_Click" style="display:none" />
                <asp:Button ID="btnRefreshAfterVirtaulEditLocation" runat="server" OnClick="btnRefreshAfterVirtaulEditLocation_Click" style="display:none" />
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="RadPageView1" runat="server">
            <telerik:RadAjaxPanel ID="RadAjaxActualHostsPanel" runat="server">
                <telerik:RadTextBox ID="RadTextBox1" runat="server" />
                <telerik:RadGrid ID="grdActualHosts" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnItemCreated="grdActualHosts_ItemCreated" OnItemDataBound="grdActualHosts_ItemDataBound"
                    OnPreRender="grdActualHosts_PreRender" OnSortCommand="grdActualHosts_SortCommand" OnNeedDataSource="grdActualHosts_NeedDataSource">
                    <MasterTableView DataKeyNames="ID">
                        <Columns>
                            <telerik:GridTemplateColumn UniqueName="CheckBoxTemplateColumn">
                                <HeaderTemplate><asp:CheckBox ID="HostHeaderChkbox" runat="server" /></HeaderTemplate>
                                <ItemTemplate><asp:CheckBox ID="HostRowChkbox" runat="server" /></ItemTemplate>
                            </telerik:GridTemplateColumn>
                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                            <telerik:GridBoundColumn UniqueName="Location" DataField="Location" HeaderText="Location" />
                            <telerik:GridTemplateColumn UniqueName="Purpose" HeaderText="Purpose"><ItemTemplate><%# GetHostPurpose(Eval("Purpose")) %></ItemTemplate></telerik:GridTemplateColumn>
                            <telerik:GridBoundColumn UniqueName="State" DataField="State" HeaderText="State" />
                            <telerik:GridTemplateColumn UniqueName="VirtualLocations" HeaderText="Virtual location" Visible="false"><ItemTemplate><%# GetHostLocation(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                            <telerik:GridTemplateColumn UniqueName="TerminalServices" HeaderText="Terminal services"><ItemTemplate><asp:ImageButton ID="Terminal" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
                <asp:HiddenField ID="aHostSelectAllHf" runat="server" />
                <asp:Button ID="btnRefreshAfterActualEditLocation" runat="server" OnClick="btnRefreshAfterActualEditLocation_Click" style="display:none" />
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Label ID="grpAssociationLabel" runat="server" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:Content>
