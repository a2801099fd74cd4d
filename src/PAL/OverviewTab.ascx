<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.OverviewTab" %>
<%@ Register TagPrefix="uc" TagName="ReportCompletion" Src="~/PAL/ReportCompletion.ascx" %>
<asp:UpdatePanel ID="UpdatePanelPropertiesControl" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <telerik:RadToolBar ID="propertiesToolBar" runat="server" OnButtonClick="OnToolbarButtonClick">
            <Items>
                <telerik:RadToolBarButton CommandName="AddProduction" Text="Add production data" PostBack="false" />
                <telerik:RadToolBarButton CommandName="AddTesting" Text="Add testing data" PostBack="false" />
                <telerik:RadToolBarButton CommandName="AddRunningTest" Text="Add a running test" PostBack="false" />
                <telerik:RadToolBarButton CommandName="Remove" Text="Remove" />
                <telerik:RadToolBarButton CommandName="SetAsBasline" Text="Set as baseline" />
                <telerik:RadToolBarButton CommandName="OrderUp" Text="Up" />
                <telerik:RadToolBarButton CommandName="OrderDown" Text="Down" />
                <telerik:RadToolBarButton CommandName="RedoPublish" Text="Publish again" />
                <telerik:RadToolBarButton IsSeparator="true" />
                <telerik:RadToolBarButton CommandName="SelectColumns" Text="Columns" PostBack="false" />
            </Items>
        </telerik:RadToolBar>
        <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
            <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
            <MasterTableView DataKeyNames="ID">
                <Columns>
                    <telerik:GridTemplateColumn UniqueName="ReportDataType" HeaderText="Type">
                        <ItemTemplate><%# SetReportDataType(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                    <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name">
                        <ItemTemplate><%# SetReportItemName(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="TestName" HeaderText="Test">
                        <ItemTemplate><%# SetReportItemTestName(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="Scaling" HeaderText="Scaling">
                        <ItemTemplate><%# SetReportScaling(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn UniqueName="StartTime" DataField="StartTime" HeaderText="Start" />
                    <telerik:GridTemplateColumn UniqueName="Duration" HeaderText="Duration">
                        <ItemTemplate><%# SetItemDuration(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="GlobalFilter" HeaderText="Filter">
                        <ItemTemplate><%# SetGlobalFilter(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="PublishProgress" HeaderText="State">
                        <ItemTemplate><%# SetReportPublishProgress(Container.DataItem) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Button ID="btnRefershGridAfterAdd" runat="server" Style="display:none" OnClick="btnRefershGridAfterAdd_Click" />
        <asp:Button ID="btnRefreshReportItemsInfo" runat="server" Style="display:none" OnClick="btnRefreshReportItemsInfo_Click" />
        <asp:Label ID="lblReportItemInfoTitle" runat="server" Text="Item" />
        <table id="itemInfo" runat="server">
            <tr><td><asp:Label ID="lblBaseItemTitle" runat="server" /></td><td><asp:Label ID="lblBaseItemName" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblTestNameTitle" runat="server" /></td><td><asp:Label ID="lblTestName" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblProjectNameTitle" runat="server" /></td><td><asp:Label ID="lblProjectName" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblItemNotesTitle" runat="server" /></td><td><asp:Label ID="lblItemNotes" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblState" runat="server" Text="State" /></td><td><asp:Label ID="lblStateInfo" runat="server" /></td></tr>
            <tr id="trErrors" runat="server"><td><asp:Label ID="lblError" runat="server" /></td><td><span id="txtRepublish" runat="server"><asp:Button ID="imgRedoPublish" runat="server" Text="Publish again" OnClick="imgRepublish_Click" /></span></td></tr>
        </table>
    </ContentTemplate>
</asp:UpdatePanel>
<uc:ReportCompletion ID="PALReportComplition" runat="server" />
