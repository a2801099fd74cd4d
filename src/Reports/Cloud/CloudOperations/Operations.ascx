<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CloudOperations.Operations" %>
<%@ Register TagPrefix="uc" TagName="StdReportFilter" Src="~/StdReportFilter.ascx" %>
<uc:StdReportFilter ID="filter" runat="server" IsCloudReports="true" />
<asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
<div id="divData" runat="server">
    <asp:RadioButtonList ID="reportToSee" runat="server" AutoPostBack="true" OnSelectedIndexChanged="reportSelectionChanged" RepeatDirection="Horizontal">
        <asp:ListItem Text="Operations" Value="operations" Selected="True" />
        <asp:ListItem Text="Hosts" Value="hosts" />
    </asp:RadioButtonList>
    <asp:Label ID="reportTypeLabel" runat="server" />
    <asp:LinkButton ID="btnBackToOperations" runat="server" Text="Back to operations" OnClick="btnBackToOperations_Click" Visible="false" />
    <asp:LinkButton ID="btnBackToHost" runat="server" Text="Back to hosts" OnClick="btnBackToHost_Click" Visible="false" />
    <asp:LinkButton ID="btnShowAllHosts" runat="server" Text="Show all hosts" OnClick="btnShowAllHosts_Click" Visible="false" />
    <asp:LinkButton ID="btnShowAllOperations" runat="server" Text="Show all operations" OnClick="btnShowAllOperations_Click" Visible="false" />
    <telerik:RadGrid ID="reportOperationsGrid" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnItemDataBound="reportOperationsGrid_ItemDataBound">
        <MasterTableView DataKeyNames="ID">
            <Columns>
                <telerik:GridBoundColumn UniqueName="id" DataField="ID" HeaderText="ID" />
                <telerik:GridBoundColumn UniqueName="date" DataField="Date" HeaderText="Date" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <telerik:GridBoundColumn UniqueName="operation" DataField="Operation" HeaderText="Operation" />
                <telerik:GridBoundColumn UniqueName="prj-name" DataField="ProjectName" HeaderText="Project" />
                <telerik:GridBoundColumn UniqueName="caa-name" DataField="AccountName" HeaderText="Cloud account" />
                <telerik:GridBoundColumn UniqueName="user-name" DataField="UserName" HeaderText="User" />
                <telerik:GridBoundColumn UniqueName="amount-requested" DataField="AmountRequested" HeaderText="Requested" />
                <telerik:GridTemplateColumn UniqueName="amount-succeeded" HeaderText="Succeeded">
                    <ItemTemplate><asp:LinkButton ID="btnHost" runat="server" OnClick="showLinkedHosts_Click" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadGrid ID="reportGridHosts" runat="server" AutoGenerateColumns="false" AllowSorting="true" Visible="false" OnItemDataBound="reportGridHosts_ItemDataBound" OnItemCommand="onItemCommand">
        <MasterTableView DataKeyNames="Id">
            <Columns>
                <telerik:GridBoundColumn UniqueName="name" DataField="Name" HeaderText="Host" />
                <telerik:GridBoundColumn UniqueName="prj-name" DataField="ProjectName" HeaderText="Project" />
                <telerik:GridBoundColumn UniqueName="instance-type" DataField="InstanceType" HeaderText="Instance type" />
                <telerik:GridBoundColumn UniqueName="start-time" DataField="StartTime" HeaderText="Start" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <telerik:GridBoundColumn UniqueName="end-time" DataField="EndTime" HeaderText="End" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <telerik:GridBoundColumn UniqueName="credits" DataField="Credits" HeaderText="Credits" />
                <telerik:GridTemplateColumn UniqueName="cao-prov-id" HeaderText="Provisioned by">
                    <ItemTemplate><asp:LinkButton ID="btnProvisionOperation" runat="server" OnClick="showLinkedOperations_Click" /></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="cao-deprov-id" HeaderText="Terminated by">
                    <ItemTemplate><asp:LinkButton ID="btnTerminateOperation" runat="server" OnClick="showLinkedOperations_Click" /></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridButtonColumn UniqueName="columnUsage" CommandName="ShowUsageReport" Text="Usage" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadGrid ID="reportGridHostsUsage" runat="server" AutoGenerateColumns="false" Visible="false" OnItemDataBound="reportUsageGrid_ItemDataBound">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="prj-name" DataField="ProjectName" HeaderText="Project" />
                <telerik:GridBoundColumn UniqueName="run-name" DataField="RunName" HeaderText="Run" />
                <telerik:GridBoundColumn UniqueName="start-time" DataField="StartTime" HeaderText="Start" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <telerik:GridBoundColumn UniqueName="end-time" DataField="EndTime" HeaderText="End" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <telerik:GridTemplateColumn UniqueName="columnDuration" HeaderText="Duration">
                    <ItemTemplate><%# GetDurationString((string)Eval("Duration")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
</div>
<div id="divMessage" runat="server" visible="false"><asp:Label ID="lblMessage" runat="server" /></div>
