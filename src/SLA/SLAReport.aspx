<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.SLAReport" Title="SLA Report" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="AjaxManager" runat="server" />
    <table id="generalInfo" runat="server">
        <tr><td> <asp:Label ID="lblTestNameTitle" runat="server" Text="Test:" /></td><td> <asp:Label ID="lblTestName" runat="server" /></td></tr>
        <tr><td> <asp:Label ID="lblRunNameTitle" runat="server" Text="Run:" /></td><td> <asp:Label ID="lblRunName" runat="server" /></td></tr>
        <tr><td> <asp:Label ID="lblExecutionDateTitle" runat="server" Text="Execution date:" /></td><td> <asp:Label ID="lblExecutionDate" runat="server" /></td></tr>
        <tr><td> <asp:Label ID="lblDurationTitle" runat="server" Text="Duration (minutes):" /></td><td> <asp:Label ID="lblDuration" runat="server" /></td></tr>
        <tr><td> <asp:Label ID="lblTimeRangeTitle" runat="server" Text="Time range:" /></td><td> <asp:Label ID="lblTimeRange" runat="server" /></td></tr>
        <tr><td> <asp:Label ID="lblLastModifiedTitle" runat="server" Text="Last calculated:" /></td><td> <asp:Label ID="lblLastModified" runat="server" /></td></tr>
    </table>
    <asp:Panel ID="panel1" runat="server">
        <asp:Panel ID="percentilePanel" runat="server">
            <h4><asp:Label ID="lblPercentileSLA" runat="server" Text="Transaction Response Time (Percentile)" /></h4>
            <telerik:RadGrid ID="PercentileGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="Grid_ExportCommand" OnItemCreated="Grid_ItemCreated" OnPdfExporting="Grid_PdfExporting">
                <MasterTableView Name="Percentile" CommandItemDisplay="Top">
                    <CommandItemSettings ShowExportToExcelButton="true" ShowExportToWordButton="true" ShowExportToCsvButton="true" ShowExportToPdfButton="true" />
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="MeasurementName" DataField="MeasurementName" HeaderText="Transaction" />
                        <telerik:GridBoundColumn UniqueName="GoalValue" DataField="GoalValue" HeaderText="Threshold" />
                        <telerik:GridBoundColumn UniqueName="ActualValue" DataField="ActualValue" HeaderText="Actual" />
                        <telerik:GridBoundColumn UniqueName="Difference" DataField="Difference" HeaderText="Difference" />
                        <telerik:GridBoundColumn UniqueName="SlaStatus" DataField="SlaStatus" HeaderText="Status" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </asp:Panel>
        <asp:Panel ID="transactionAveragePanel" runat="server">
            <h4><asp:Label ID="lblTransAverageTitle" runat="server" Text="Transaction Response Time (Average)" /></h4>
            <telerik:RadGrid ID="TransAverageGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="Grid_ExportCommand" OnItemCreated="Grid_ItemCreated" OnPdfExporting="Grid_PdfExporting">
                <MasterTableView Name="TransactionAverage" CommandItemDisplay="Top">
                    <CommandItemSettings ShowExportToExcelButton="true" ShowExportToWordButton="true" ShowExportToCsvButton="true" ShowExportToPdfButton="true" />
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="MeasurementName" DataField="MeasurementName" HeaderText="Transaction" />
                        <telerik:GridBoundColumn UniqueName="LoadCriteria" DataField="LoadCriteria" HeaderText="Load criteria" />
                        <telerik:GridBoundColumn UniqueName="LoadStartValue" DataField="LoadStartValue" HeaderText="From" />
                        <telerik:GridBoundColumn UniqueName="LoadEndValue" DataField="LoadEndValue" HeaderText="To" />
                        <telerik:GridBoundColumn UniqueName="GoalValue" DataField="GoalValue" HeaderText="Threshold" />
                        <telerik:GridBoundColumn UniqueName="ActualValue" DataField="ActualValue" HeaderText="Actual" />
                        <telerik:GridBoundColumn UniqueName="SlaStatus" DataField="SlaStatus" HeaderText="Status" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </asp:Panel>
        <asp:Panel ID="errorsPanel" runat="server">
            <h4><asp:Label ID="lblErrorsTitle" runat="server" Text="Errors per Second" /></h4>
            <telerik:RadGrid ID="ErrorsGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="Grid_ExportCommand" OnItemCreated="Grid_ItemCreated" OnPdfExporting="Grid_PdfExporting">
                <MasterTableView Name="Errors" CommandItemDisplay="Top">
                    <CommandItemSettings ShowExportToExcelButton="true" ShowExportToWordButton="true" ShowExportToCsvButton="true" ShowExportToPdfButton="true" />
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="LoadCriteria" DataField="LoadCriteria" HeaderText="Load criteria" />
                        <telerik:GridBoundColumn UniqueName="LoadStartValue" DataField="LoadStartValue" HeaderText="From" />
                        <telerik:GridBoundColumn UniqueName="LoadEndValue" DataField="LoadEndValue" HeaderText="To" />
                        <telerik:GridBoundColumn UniqueName="GoalValue" DataField="GoalValue" HeaderText="Threshold" />
                        <telerik:GridBoundColumn UniqueName="ActualValue" DataField="ActualValue" HeaderText="Actual" />
                        <telerik:GridBoundColumn UniqueName="SlaStatus" DataField="SlaStatus" HeaderText="Status" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </asp:Panel>
        <asp:Panel ID="hitsAndThroughputPanel" runat="server">
            <h4><asp:Label ID="lblGeneralSLATitle" runat="server" Text="Hits and Throughput" /></h4>
            <telerik:RadGrid ID="SLAHitsAndThroughputGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="Grid_ExportCommand" OnItemCreated="Grid_ItemCreated" OnPdfExporting="Grid_PdfExporting">
                <MasterTableView Name="HitsAndThroughput" CommandItemDisplay="Top">
                    <CommandItemSettings ShowExportToExcelButton="true" ShowExportToWordButton="true" ShowExportToCsvButton="true" ShowExportToPdfButton="true" />
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="MeasurementType" DataField="MeasurementType" HeaderText="Measurement" />
                        <telerik:GridBoundColumn UniqueName="GoalValue" DataField="GoalValue" HeaderText="Threshold" />
                        <telerik:GridBoundColumn UniqueName="ActualValue" DataField="ActualValue" HeaderText="Actual" />
                        <telerik:GridBoundColumn UniqueName="Difference" DataField="Difference" HeaderText="Difference" />
                        <telerik:GridBoundColumn UniqueName="SlaStatus" DataField="SlaStatus" HeaderText="Status" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </asp:Panel>
    </asp:Panel>
    <div id="divButtonsPane" runat="server">
        <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" />
    </div>
</asp:Content>
