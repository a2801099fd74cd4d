<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestList" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton Text="Test designer" Value="AgileDesigner" PostBack="false" />
        <telerik:RadToolBarButton Text="Run" Value="Run" PostBack="false" />
        <telerik:RadToolBarButton Text="Create" Value="Create" PostBack="false" />
        <telerik:RadToolBarButton Text="Edit" Value="Edit" PostBack="false" />
        <telerik:RadToolBarButton Text="Assign" Value="Assign" PostBack="false" />
        <telerik:RadToolBarSplitButton Text="View version" Value="ViewVersion" />
        <telerik:RadToolBarButton Text="Rename" Value="Rename" PostBack="false" />
        <telerik:RadToolBarButton Text="Remove" Value="Delete" CommandName="Delete" />
        <telerik:RadToolBarButton Text="Select test set" Value="SelectTestSet" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg" runat="server" /></asp:Panel>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="Id">
        <Columns>
                <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
            <telerik:GridTemplateColumn HeaderText="" UniqueName="CheckedOutState"><ItemTemplate><%# SetCheckedOutStateIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                <telerik:GridBoundColumn DataField="Responsible" HeaderText="Responsible" UniqueName="Responsible" />
                <telerik:GridBoundColumn DataField="VersionNumber" HeaderText="VersionNumber" UniqueName="VersionNumber" />
                <telerik:GridBoundColumn DataField="CheckoutBy" HeaderText="CheckoutBy" UniqueName="CheckoutBy" />
            <telerik:GridTemplateColumn HeaderText="Status" UniqueName="TestStatus"><ItemTemplate><%# SetTestStatus(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        </Columns>
    </MasterTableView>
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
</telerik:RadGrid>
