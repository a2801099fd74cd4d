<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PALReportsTree" %>
<telerik:RadGrid ID="treeGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="RadGrid1_ItemCommand" OnUpdateCommand="RadGrid1_UpdateCommand" OnRowDrop="RadGrid1_RowDrop" OnColumnCreated="RadGrid1_ColumnCreated">
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
    <MasterTableView DataKeyNames="Id,ParentID"><SelfHierarchySettings KeyName="Id" ParentKeyName="ParentID" />
        <Columns>
            <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name">
                <ItemTemplate><asp:Button ID="MyExpandCollapseButton" runat="server" CssClass="rgExpand" OnClientClick="return false;" /><%# SetRowName(Container.DataItem) %></ItemTemplate>
                <EditItemTemplate><asp:Button ID="MyExpandCollapseButton" runat="server" CssClass="rgExpand" OnClientClick="return false;" /><asp:TextBox ID="txtNewName" runat="server" Text='<%# Eval("Name") %>' /><asp:TextBox ID="txtNewDescription" runat="server" Text='<%# Eval("Description") %>' /><%# EditFormWarningMessage() %></EditItemTemplate>
            </telerik:GridTemplateColumn>
            <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
            <telerik:GridBoundColumn DataField="ParentID" HeaderText="ParentID" UniqueName="ParentID" />
            <telerik:GridBoundColumn DataField="IsNode" HeaderText="IsNode" UniqueName="IsNode" />
            <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="Description" />
            <telerik:GridTemplateColumn UniqueName="NumberOfPublishedReportItems" HeaderText="Published Items"><ItemTemplate><%# SetRowNumberOfPublishedReportItems(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
            <telerik:GridBoundColumn DataField="ALMApplication" HeaderText="Application" UniqueName="ALMApplication" />
            <telerik:GridBoundColumn DataField="Responsible" HeaderText="Responsible" UniqueName="Responsible" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
<telerik:RadTreeView ID="treeView" runat="server" />
<telerik:RadContextMenu ID="menuFolder" runat="server" OnItemClick="RadMenu1_ItemClick">
    <Items><telerik:RadMenuItem Text="New Folder" Value="NEW_FOLDER" /><telerik:RadMenuItem Text="Rename" Value="EDIT_ITEM" /><telerik:RadMenuItem Text="Delete" Value="REMOVE_ITEM" /></Items>
</telerik:RadContextMenu>
<telerik:RadContextMenu ID="menuItem" runat="server" OnItemClick="RadMenu1_ItemClick">
    <Items><telerik:RadMenuItem Text="Rename" Value="EDIT_ITEM" /><telerik:RadMenuItem Text="Delete" Value="REMOVE_ITEM" /></Items>
</telerik:RadContextMenu>
<asp:HiddenField ID="hidExpandedIDsList" runat="server" />
