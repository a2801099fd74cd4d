<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ActiveTasks" %>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView>
        <Columns>
            <telerik:GridTemplateColumn HeaderText="Type" UniqueName="Type"><ItemTemplate><%# GetTaskType(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="Description" />
                <telerik:GridBoundColumn DataField="Owner" HeaderText="Owner" UniqueName="Owner" />
                <telerik:GridBoundColumn DataField="StartTime" HeaderText="StartTime" UniqueName="StartTime" />
                <telerik:GridBoundColumn DataField="State" HeaderText="State" UniqueName="State" />
            <telerik:GridTemplateColumn HeaderText="Progress" UniqueName="Progress"><ItemTemplate><%# SetProgressIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
