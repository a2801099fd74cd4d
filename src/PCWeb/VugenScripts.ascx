<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.VugenScripts" %>
<%@ Register TagPrefix="uc" TagName="ItemFilterPanel" Src="~/PCWeb/ItemFilterPanel.ascx" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<asp:UpdatePanel ID="UpdatePanelToolBar" runat="server"><ContentTemplate>
<telerik:RadToolBar ID="toolbar" runat="server">
    <Items>
        <telerik:RadToolBarButton Text="Upload" Value="Upload" PostBack="false" />
    </Items>
</telerik:RadToolBar>
</ContentTemplate></asp:UpdatePanel>
<uc:ItemFilterPanel ID="filters" runat="server" />
<asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg1" runat="server" /></asp:Panel>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="ID"><Columns>
        <telerik:GridBoundColumn DataField="ID" HeaderText="ID" UniqueName="ID" />
        <telerik:GridTemplateColumn UniqueName="CheckedOutState"><ItemTemplate><%# SetCheckedOutStateIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name"><ItemTemplate><%# SetScriptNameLink(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridBoundColumn DataField="Protocol" HeaderText="Protocol" UniqueName="Protocol" />
        <telerik:GridBoundColumn DataField="LastModified" HeaderText="Last Modified" UniqueName="LastModified" />
    </Columns></MasterTableView>
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
</telerik:RadGrid>
