<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.AssignMultipleHostsToGroups" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="MultAssignmentRadAjaxManager" runat="server" />
    <telerik:RadAjaxLoadingPanel ID="MultAssignmentLoadingPanel" runat="server" />
    <telerik:RadSplitter ID="mainSplitter" runat="server">
        <telerik:RadPane ID="Lgs" runat="server">
            <asp:Label ID="lblSelectLGsTitle" runat="server" Text="Select load generators" />
            <telerik:RadTabStrip ID="TabManager" runat="server" MultiPageID="MultAssignmentRadMultiPage">
                <Tabs>
                    <telerik:RadTab Text="Automatch load generators" Selected="true" />
                    <telerik:RadTab Text="Specific load generators" />
                </Tabs>
            </telerik:RadTabStrip>
            <telerik:RadMultiPage ID="MultAssignmentRadMultiPage" runat="server">
                <telerik:RadPageView ID="VirtualHostsView" runat="server">
                    <telerik:RadGrid ID="grdVirtualHosts" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="grdVirtualHosts_NeedDataSource"
                        OnItemCommand="grdVirtualHosts_ItemCommand" OnItemCreated="grdVirtualHosts_ItemCreated">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="ID" CommandItemDisplay="Top">
                            <CommandItemTemplate>Add <asp:TextBox ID="tbLGsToAdd" runat="server" Text="1" /> load generators <asp:Button ID="btnAddLGs" runat="server" CommandName="AddLGs" Text="Add" /></CommandItemTemplate>
                            <Columns>
                                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                                <telerik:GridTemplateColumn UniqueName="Demands" HeaderText="Properties"><ItemTemplate><%# GetHostDemands(Container.DataItem, false) %></ItemTemplate></telerik:GridTemplateColumn>
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </telerik:RadPageView>
                <telerik:RadPageView ID="ActualHostsView" runat="server">
                    <telerik:RadTextBox ID="RadTextBox1" runat="server" />
                    <telerik:RadGrid ID="grdActualHosts" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="grdActualHosts_NeedDataSource" OnItemCreated="grdActualHosts_ItemCreated">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView DataKeyNames="ID">
                            <Columns>
                                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                                <telerik:GridBoundColumn UniqueName="Location" DataField="Location" HeaderText="Location" />
                                <telerik:GridTemplateColumn UniqueName="Purpose" HeaderText="Purpose"><ItemTemplate><%# GetHostPurpose(Eval("Purpose")) %></ItemTemplate></telerik:GridTemplateColumn>
                                <telerik:GridBoundColumn UniqueName="State" DataField="State" HeaderText="State" />
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                    <asp:Label ID="grpAssociationLabel" runat="server" />
                </telerik:RadPageView>
            </telerik:RadMultiPage>
        </telerik:RadPane>
        <telerik:RadPane ID="groups" runat="server">
            <asp:Label ID="lblSelectGroupsTitle" runat="server" Text="Select groups" />
            <telerik:RadGrid ID="grdGroups" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="grdGroups_NeedDataSource" OnItemCreated="grdGroups_ItemCreated">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView DataKeyNames="ID">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Group" />
                        <telerik:GridTemplateColumn UniqueName="AssignedLGs" HeaderText="Load generators"><ItemTemplate><%# GetAssignedLGs(Eval("ID")) %></ItemTemplate></telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadPane>
    </telerik:RadSplitter>
    <asp:UpdatePanel ID="UpdatePanelMsgs" runat="server"><ContentTemplate><asp:Label ID="lblMessages" runat="server" /></ContentTemplate></asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:UpdatePanel ID="ButtonsUpdatePanel" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnAddHosts" runat="server" Text="Add" OnClick="OnAddHostsClick" />
            <asp:Button ID="btnRemoveHosts" runat="server" Text="Remove" OnClick="OnRemoveHostsClick" />
            <asp:Button ID="btnCancel" runat="server" Text="Close" OnClick="btnClose_Click" />
            <asp:Button ID="btnRefreshAfterEditDemands" runat="server" OnClick="btnRefreshAfterEditDemands_Click" style="display:none" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
