<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.RunsResults" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<%@ Register TagPrefix="uc" TagName="ItemFilterPanel" Src="~/PCWeb/ItemFilterPanel.ascx" %>
<telerik:RadToolBar ID="toolbar" runat="server"><Items><telerik:RadToolBarButton Text="Download" Value="Download" PostBack="false" /></Items></telerik:RadToolBar>
<uc:ItemFilterPanel ID="filters" runat="server" />
<asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg1" runat="server" /></asp:Panel>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="Id">
        <Columns>
                <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
            <telerik:GridTemplateColumn HeaderText="Type" UniqueName="TypeIcon"><ItemTemplate><img src="<%# SetResultTypeIcon(Container.DataItem) %>" alt="" /></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                <telerik:GridBoundColumn DataField="Type" HeaderText="Type" UniqueName="Type" />
                <telerik:GridBoundColumn DataField="Size" HeaderText="Size" UniqueName="Size" />
        </Columns>
    </MasterTableView>
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
</telerik:RadGrid>
