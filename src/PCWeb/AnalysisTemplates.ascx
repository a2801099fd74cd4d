<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AnalysisTemplates" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<%@ Register TagPrefix="uc" TagName="ItemFilterPanel" Src="~/PCWeb/ItemFilterPanel.ascx" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton Text="Create" Value="Create" PostBack="false" />
        <telerik:RadToolBarButton Text="Upload" Value="Upload" PostBack="false" />
        <telerik:RadToolBarButton Text="Download" Value="Download" PostBack="false" />
        <telerik:RadToolBarButton Text="Delete" Value="Delete" CommandName="Delete" />
    </Items>
</telerik:RadToolBar>
<uc:ItemFilterPanel ID="filters" runat="server" />
<asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg1" runat="server" /></asp:Panel>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="Id"><Columns>
            <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
        <telerik:GridTemplateColumn UniqueName="CheckedOutState"><ItemTemplate><%# SetCheckedOutStateIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name"><ItemTemplate><%# SetAnalysisTemplateIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn UniqueName="FileName" HeaderText="File"><ItemTemplate><%# SetAnalysisTemplateDownloadHyperlink(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
            <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="Description" />
    </Columns></MasterTableView>
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
</telerik:RadGrid>
