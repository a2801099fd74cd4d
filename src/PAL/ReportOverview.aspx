<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ReportOverview" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadToolBar ID="PALPreviewToolBar" runat="server">
        <Items>
            <telerik:RadToolBarButton CommandName="Edit" Text="Edit" PostBack="false" />
        </Items>
    </telerik:RadToolBar>
    <asp:Label ID="lblReportName" runat="server" />
    <asp:Label ID="lblCompletedTitle" runat="server" Text="Completed:" /> <asp:Label ID="lblCompleted" runat="server" />
    <asp:Label ID="lblCreatedAtTitle" runat="server" Text="Modified:" /> <asp:Label ID="lblCreatedAt" runat="server" />
    <asp:Label ID="lblCreatedbyTitle" runat="server" Text="Owner:" /> <asp:Label ID="lblCreatedby" runat="server" />
    <asp:Label ID="lblReportItemsTitle" runat="server" Text="Items:" /> <asp:Label ID="lblReportItems" runat="server" />
    <asp:Label ID="lblDescriptionTitle" runat="server" Text="Description:" /> <asp:Label ID="lblDescription" runat="server" />
    <asp:Label ID="lblApplicationTitle" runat="server" Text="Application:" /> <asp:Label ID="lblApplication" runat="server" />
    <asp:Label ID="lblProducationData" runat="server" Text="Production data" />
    <telerik:RadGrid ID="producationsList" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Name">
                    <ItemTemplate><%# SetReportItemName(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="PublishProgress" HeaderText="State">
                    <ItemTemplate><%# SetReportPublishProgress(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Label ID="lblTestRunData" runat="server" Text="Test runs" />
    <telerik:RadGrid ID="TestRunsList" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Run">
                    <ItemTemplate><%# SetReportItemName(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="TestName" HeaderText="Test">
                    <ItemTemplate><%# SetReportItemTestName(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="PublishProgress" HeaderText="State">
                    <ItemTemplate><%# SetReportPublishProgress(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
</asp:Content>
