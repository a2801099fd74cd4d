<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.SelectRunResults" %>
<asp:UpdatePanel ID="RunResultGridUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <telerik:RadGrid ID="RunResultGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="RunResultGrid_NeedDataSource">
            <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn UniqueName="Name" HeaderText="Run"><ItemTemplate><%# Eval("Run.Name") %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="Run.ID" HeaderText="Id" UniqueName="Id" />
                    <telerik:GridTemplateColumn UniqueName="Test" HeaderText="Test"><ItemTemplate><%# GetTestName(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="TimeRange" HeaderText="Time Range"><ItemTemplate><%# GetTimeRange(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="Duration" HeaderText="Duration"><ItemTemplate><%# GetDuration(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Button ID="btnRefreshGrid" runat="server" Text="Refresh" OnClick="btnRefreshGrid_Click" />
    </ContentTemplate>
</asp:UpdatePanel>
