<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CheckHost" Title="Host Task" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Timer ID="tmrAutoRefresh" runat="server" Interval="5000" OnTick="tmrAutoRefresh_Tick" />
    <telerik:RadGrid ID="TaskList" runat="server" AutoGenerateColumns="false" OnItemDataBound="TaskList_DataBound">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="TaskID" HeaderText="ID" UniqueName="TaskID" />
                <telerik:GridBoundColumn DataField="Type" HeaderText="Type" UniqueName="Type" />
                <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="Description" />
                <telerik:GridBoundColumn DataField="StartTime" HeaderText="Start" UniqueName="StartTime" />
                <telerik:GridBoundColumn DataField="Owner" HeaderText="Owner" UniqueName="Owner" />
                <telerik:GridTemplateColumn HeaderText="Progress" UniqueName="Progress">
                    <ItemTemplate><%# SetProgressIcon(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn DataField="State" HeaderText="State" UniqueName="State" />
                <telerik:GridTemplateColumn HeaderText="Passed" UniqueName="Passed">
                    <ItemTemplate><%# SetStatusIcon(Container.DataItem) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn DataField="FailureReason" HeaderText="Failure" UniqueName="FailureReason" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Label ID="lblTaskDetails" runat="server" Text="Details" />
    <telerik:RadGrid ID="TaskDetails" runat="server" AutoGenerateColumns="false" OnItemDataBound="TaskDetails_DataBound">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                <telerik:GridBoundColumn DataField="State" HeaderText="State" UniqueName="State" />
                <telerik:GridBoundColumn DataField="Status" HeaderText="Status" UniqueName="Status" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="hiddenRefresh" runat="server" Text="Refresh" />
    <input type="hidden" id="isTaskedFinished" runat="server" />
</asp:Content>
