/*
 * Drives the cloud operations report, which switches among three grids: operations, hosts, and one
 * host's usage. Each grid fetches its rows on demand through CreateDataSource. That method builds
 * a query from the shared report filter, the grid's sorts and column filters, and the drill-down
 * ids kept in view state. Link clicks move between the views: an operation's succeeded count opens
 * its linked hosts, a host row opens its usage, and the back and show-all buttons clear the
 * selected ids. RebindGrids applies the filter, shows the view chosen in the radio list and
 * records on the presenter whether any rows came back.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Layout;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.Personalization;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Security.SSO;
using System.Globalization;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CloudOperations
{
    public partial class Operations : CloudReportControlBase
    {
        /// <summary>
        /// This marker is appended to a project-name cell when that project is not active.
        /// </summary>
        private const string DELETED_PROJECT = "<label style=\"color: Red; display:block; text-align: right; margin-right: 10px;\">X</label>";
        
        /// <summary>
        /// This is the host whose usage is shown; null means none is selected. View state keeps it
        /// across postbacks.
        /// </summary>
        private string SelectedHostId
        {
            get { return (string)ViewState["SelectedHostId"]; }
            set { ViewState["SelectedHostId"] = value; }
        }

        /// <summary>
        /// This is the operation being drilled into. While it is set, the hosts or operations grid
        /// is narrowed to that operation and the filter is disabled.
        /// </summary>
        private string SelectedOperationId
        {
            get { return (string)ViewState["SelectedOperationId"]; }
            set { ViewState["SelectedOperationId"] = value; }
        }

        #region Page life cycle
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // All three grids share one data path: the lambda builds the query for that grid and
            // assigns the data source. Wiring the handlers in OnInit means they exist before any
            // Rebind or grid event fires.
            reportOperationsGrid.NeedDataSource += new GridNeedDataSourceEventHandler((source, args) => CreateDataSource(reportOperationsGrid, (g, f) => g.DataSource = PopulateOperationData(f)));
            reportGridHostsUsage.NeedDataSource += new GridNeedDataSourceEventHandler((source, args) => CreateDataSource(reportGridHostsUsage, (g, f) => g.DataSource = PopulateHostsUsageData(f)));
            reportGridHosts.NeedDataSource += new GridNeedDataSourceEventHandler((source, args) => CreateDataSource(reportGridHosts, (g, f) => g.DataSource = PopulateHostsData(f)));
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // The data area is shown by default on every request; ShowMessage later in the request
            // can hide it again.
            divData.Visible = true;
            divMessage.Visible = false;

            // In CreateRestFilter, a dateFieldName attribute marks a grid as filter-driven. The
            // usage grid has no such attribute, so it is queried by host id alone.
            reportGridHosts.Attributes["dateFieldName"] = "start-time";
            // Restored on every load from the field chosen by showLinkedHosts_Click, which may
            // have switched it to the termination id field; the provision id field is the default.
            reportGridHosts.Attributes["operationIdFieldName"] = (string)ViewState["operationIdFieldName"] ?? "cao-prov-id";

            reportOperationsGrid.Attributes["dateFieldName"] = "date";
            reportOperationsGrid.Attributes["operationIdFieldName"] = "id";

            if (!IsPostBack)
            {
                ReportsPresenter.CurrentReportType = ReportType.OperationsReport;

                // The report type is set before the permission check. An unauthorized user gets
                // only the message, with no grid bound and no script registered.
                if (ReportsPresenter.Permissions.IsAutorized)
                {
                    ReportsPresenter.IsGridView = true;
                    InitFilter();
                    RebindGrids();

                    // Report Controller is required for iPCPersistPage
                    string script = string.Format("var reportController = {{ filterData:{{}},goButtonClicked:function () {{{0}}} }};", Page.ClientScript.GetPostBackEventReference(btnGenerate, null));

                    // The doubled braces in the format string become literal braces in the script.
                    // The script is registered only on the first authorized load.
                    ScriptManager.RegisterStartupScript(this, GetType(), "reportController", script, true);
                }
                else
                    ShowMessage(Translate("NotAuthorized"));
            }
        }

        #endregion

        #region Show Grids
        private void ShowUsage()
        {
            // The usage view depends only on the selected host, so the filter is disabled while it
            // shows.
            filter.DisableAll();
            reportGridHosts.Visible = false;
            reportOperationsGrid.Visible = false;
            reportGridHostsUsage.Visible = true;
            // Rebind raises NeedDataSource, which reads SelectedHostId, so the host id must be set
            // before this method is called.
            reportGridHostsUsage.Rebind();
            btnBackToOperations.Visible = false;
            btnBackToHost.Visible = true;
            btnShowAllHosts.Visible = false;
            reportToSee.Visible = false;
            reportTypeLabel.Text = Translate("usage");
        }

        private void ShowOperations()
        {
            reportGridHosts.Visible = false;
            reportOperationsGrid.Visible = true;
            reportGridHostsUsage.Visible = false;
            btnBackToOperations.Visible = false;
            btnShowAllHosts.Visible = false;

            // This resets the radio list to its first item, the operations entry that RebindGrids
            // treats as anything other than "hosts".
            reportToSee.SelectedIndex = 0;

            // With no operation selected, the full list shows with the filter enabled. Otherwise
            // the list is narrowed to one operation and the buttons leading back are shown.
            if (SelectedOperationId == null)
            {
                filter.EnableAll();
                reportToSee.Visible = true;
                btnShowAllOperations.Visible = false;
                btnBackToHost.Visible = false;
            }
            else
            {
                filter.DisableAll();
                reportToSee.Visible = false;
                btnShowAllOperations.Visible = true;
                btnBackToHost.Visible = true;
            }

            reportOperationsGrid.Rebind();
            reportTypeLabel.Text = Translate("operations");
        }

        private void ShowHost()
        {
            // Callers adjust the radio list, the show-all button and the back button after this
            // method, because those depend on whether an operation is selected.
            reportGridHosts.Visible = true;
            reportOperationsGrid.Visible = false;
            reportGridHostsUsage.Visible = false;
            reportToSee.SelectedIndex = 1;
            btnBackToHost.Visible = false;
            btnShowAllOperations.Visible = false;
            reportTypeLabel.Text = Translate("hosts");
            reportGridHosts.Rebind();
        }
        #endregion

        #region Events
        protected void reportSelectionChanged(object sender, EventArgs e)
        {
            RebindGrids();
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            SetFilter(filter);
            ((UserSettingsPageBase)(iPCPersistPage)Page).UserSettings.SetAspectValue(Aspects.ReportsFilter, "repfilter_std", SerializeFilter(filter));
            RebindGrids();
        }

        protected void onItemCommand(object sender, GridCommandEventArgs e)
        {
            // Only the ShowUsageReport command is handled; the row's Id data key becomes the
            // selected host.
            if (e.CommandName == "ShowUsageReport")
            {
                SelectedHostId = ((GridDataItem)e.Item).GetDataKeyValue("Id").ToString();
                ShowUsage();
            }
        }

        protected void btnBackToHost_Click(object sender, EventArgs e)
        {
            // The value is captured before the host is cleared. With no operation selected, the
            // hosts list was the full list and the radio list returns; otherwise the buttons back
            // to the operation are shown.
            bool allHosts = SelectedOperationId == null;
            SelectedHostId = null;
            ShowHost();
            reportToSee.Visible = allHosts;
            btnBackToOperations.Visible = !allHosts;
            btnShowAllHosts.Visible = !allHosts;
        }

        protected void btnBackToOperations_Click(object sender, EventArgs e)
        {
            // Clearing the operation id first makes ShowOperations show the full, filter-enabled
            // list.
            SelectedOperationId = null;
            ShowOperations();
        }

        protected void reportOperationsGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            GridDataItem dataItem = e.Item as GridDataItem;
            if (dataItem != null)
            {
                // The succeeded count becomes a link whose command name is the operation kind and
                // whose argument is the operation id. For example, a Provision operation 42 leads
                // showLinkedHosts_Click to query cao-prov-id=42.
                LinkButton btnHost = dataItem["amount-succeeded"].FindControl("btnHost") as LinkButton;
                ICloudAuditOperations operation = dataItem.DataItem as ICloudAuditOperations;
                btnHost.Text = operation.AmountSucceeded.ToString();
                btnHost.CommandName = operation.Operation;
                btnHost.CommandArgument = operation.ID.ToString();

                // Markers apply only in the lab project context, and only to names found in
                // ActiveProjects whose state is not Active.
                if (IsRunningFromLabProject)
                {
                    string projectName = dataItem["prj-name"].Text;
                    if (ReportsPresenter.ActiveProjects.ContainsKey(projectName) && ReportsPresenter.ActiveProjects[projectName].State != ProjectStates.Active)
                        MarkDeletedProject(dataItem, projectName);
                }
            }
        }

        protected void reportUsageGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            GridDataItem dataItem = e.Item as GridDataItem;
            if (dataItem != null && IsRunningFromLabProject)
            {
                string projectName = dataItem["prj-name"].Text;
                if (ReportsPresenter.ActiveProjects.ContainsKey(projectName) && ReportsPresenter.ActiveProjects[projectName].State != ProjectStates.Active)
                    MarkDeletedProject(dataItem, projectName);
            }
        }

        protected void showLinkedHosts_Click(object sender, EventArgs e)
        {
            SelectedOperationId = (sender as LinkButton).CommandArgument;

            // Any command name other than "Provision" uses the termination id field.
            if ((sender as LinkButton).CommandName == "Provision")
                reportGridHosts.Attributes["operationIdFieldName"] = "cao-prov-id";
            else
                reportGridHosts.Attributes["operationIdFieldName"] = "cao-deprov-id";
            // The choice is stored because Page_Load resets the attribute on every request from
            // this view-state value.
            ViewState["operationIdFieldName"] = reportGridHosts.Attributes["operationIdFieldName"];

            ShowHost();
            reportToSee.Visible = false;
            btnShowAllHosts.Visible = true;
            btnBackToOperations.Visible = true;
            filter.DisableAll();
        }

        protected void showLinkedOperations_Click(object sender, EventArgs e)
        {
            SelectedOperationId = (sender as LinkButton).CommandArgument;
            ShowOperations();
        }

        protected void reportGridHosts_ItemDataBound(object sender, GridItemEventArgs e)
        {
            GridDataItem dataItem = e.Item as GridDataItem;
            if (dataItem != null)
            {
                ICloudAuditHost host = dataItem.DataItem as ICloudAuditHost;

                // Both operation ids become links whose argument is the id, which
                // showLinkedOperations_Click uses to narrow the operations grid.
                LinkButton btnProvisionOperation = dataItem["cao-prov-id"].FindControl("btnProvisionOperation") as LinkButton;
                btnProvisionOperation.Text = host.ProvisionOperationID.ToString();
                btnProvisionOperation.CommandName = "GoToProvisionOperation";
                btnProvisionOperation.CommandArgument = btnProvisionOperation.Text;

                LinkButton btnTerminateOperation = dataItem["cao-deprov-id"].FindControl("btnTerminateOperation") as LinkButton;
                btnTerminateOperation.Text = host.TerminateOperationID.ToString();
                btnTerminateOperation.CommandName = "GoToTerminateOperation";
                btnTerminateOperation.CommandArgument = btnTerminateOperation.Text;
            }
        }

        protected void btnShowAllHosts_Click(object sender, EventArgs e)
        {
            // Re-enabling the filter and clearing the operation id before ShowHost makes the hosts
            // grid rebind with the full filtered query.
            filter.EnableAll();
            SelectedOperationId = null;
            reportToSee.Visible = true;
            btnBackToOperations.Visible = false;
            btnShowAllHosts.Visible = false;
            ShowHost();
        }

        protected void btnShowAllOperations_Click(object sender, EventArgs e)
        {
            SelectedOperationId = null;
            ShowOperations();
        }
        #endregion

        #region Private helpers
        protected void InitFilter()
        {
            string value = ((UserSettingsPageBase)(iPCPersistPage)Page).UserSettings.GetAspectValue(Aspects.ReportsFilter, "repfilter_std");
            NameValueCollection outCollection = PopulateFilterFromString(value);
            filter.SetFilter(outCollection);
            filter.CheckProjectsByUserSelection();
        }

        private void RebindGrids()
        {
            SetFilter(filter);

            // The radio list value picks the view; any value other than "hosts" shows operations.
            if (reportToSee.SelectedValue == "hosts")
            {
                ShowHost();
                // The item count is read after ShowHost has rebound the grid, so it reflects the
                // current query. Zero rows replaces the data area with a message and clears the
                // presenter flag.
                if (reportGridHosts.MasterTableView.Items.Count == 0)
                {
                    ReportsPresenter.HasOperationsData = false;
                    ShowMessage(Translate("NoData"));
                    return;
                }
                ReportsPresenter.HasOperationsData = true;
                return;
            }

            ShowOperations();
            if (reportOperationsGrid.MasterTableView.Items.Count == 0)
            {
                ReportsPresenter.HasOperationsData = false;
                ShowMessage(Translate("NoData"));
                return;
            }
            ReportsPresenter.HasOperationsData = true;
        }

        private void CreateDataSource(RadGrid grid, Action<RadGrid, Filter> bindGrid)
        {
            // The grid's current sorting and filtering are turned into a REST filter, and the
            // per-grid lambda then assigns the fetched rows.
            Filter restFilter = CreateRestFilter(grid);
            bindGrid(grid, restFilter);
        }

        private Filter CreateRestFilter(RadGrid grid)
        {
            List<Filter.Sort> sorting = new List<Filter.Sort>();
            // Each grid sort becomes a sort on its column's unique name; a column with an empty
            // unique name is skipped.
            for (int i = 0; i < grid.MasterTableView.SortExpressions.Count; i++)
            {
                GridSortExpression sortExpression = grid.MasterTableView.SortExpressions[i];
                string fieldName = grid.Columns.FindByDataField(sortExpression.FieldName).UniqueName;
                if (!string.IsNullOrEmpty(fieldName))
                {
                    Filter.Sort sort = new Filter.Sort
                    {
                        Field = fieldName,
                        Order = sortExpression.SortOrder == GridSortOrder.Ascending ? Filter.Sort.Direction.Ascending : Filter.Sort.Direction.Descending
                    };
                    sorting.Add(sort);
                }
            }

            NameValueCollection query = new NameValueCollection();
            string dateFieldName = grid.Attributes["dateFieldName"];
            // Grids without a date field, here the usage grid, skip every filter-based criterion
            // and are queried by cah-id with the selected host.
            if (dateFieldName != null)
            {
                IList<string> accountIds = filter.GetSelectedAccountsIds();
                // Project and account ids are added only when "select all" is not checked, so
                // selecting everything sends no id list.
                if (!filter.IsSelectAllProjectsChecked())
                {
                    IList<string> projectIds = filter.GetSelectedProjectIds();
                    Filter.AddMultiQuery<string>(query, "prj-uid", projectIds);
                }

                // The date range always applies to a filter-driven grid: start-time for hosts and
                // date for operations.
                Filter.AddDateRange(query, dateFieldName, filter.GetStartDate(), filter.GetEndDate());

                if (!filter.IsSelectAllAccountsChecked())
                    Filter.AddMultiQuery<string>(query, "caa-id", accountIds);

                // With an operation selected, the hosts grid adds its stored id field, for example
                // cao-deprov-id; the operations grid adds id.
                if (SelectedOperationId != null)
                {
                    string operationIdFieldName = grid.Attributes["operationIdFieldName"];
                    query.Add(operationIdFieldName, SelectedOperationId);
                }
            }
            else
                query.Add("cah-id", SelectedHostId);

            List<string> fields = new List<string>();
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                GridColumn column = grid.Columns[i];
                // Column filters apply only to filter-driven grids. Contains wraps the value in
                // asterisks, so "abc" becomes "*abc*"; EqualTo passes it as is; other functions
                // are ignored.
                if (dateFieldName != null && column.CurrentFilterValue != "")
                {
                    switch (column.CurrentFilterFunction)
                    {
                        case GridKnownFunction.Contains:
                            query.Add(column.UniqueName, "*" + column.CurrentFilterValue + "*");
                            break;
                        case GridKnownFunction.EqualTo:
                            query.Add(column.UniqueName, column.CurrentFilterValue);
                            break;
                    }
                }

                // The requested fields are the unique names of the columns, leaving out any name
                // that starts with "column".
                if (!string.IsNullOrEmpty(column.UniqueName) && !column.UniqueName.StartsWith("column"))
                    fields.Add(column.UniqueName);
            }

            // The grid's own filter expression is cleared after its column filters have been
            // copied into the query.
            if (grid.MasterTableView.FilterExpression != "")
                grid.MasterTableView.FilterExpression = "";

            return new Filter { Query = query, Fields = fields, Sorting = sorting };
        }

        private void MarkDeletedProject(GridDataItem gridItem, string projName)
        {
            gridItem["prj-name"].Text += DELETED_PROJECT;

            // Deleted and Removed each get their own tooltip. Any other inactive state gets the
            // marker with no tooltip.
            if (ReportsPresenter.ActiveProjects[projName].State == ProjectStates.Deleted)
            {
                gridItem["prj-name"].ToolTip = Translate("DeletedProject");
                return;
            }

            if (ReportsPresenter.ActiveProjects[projName].State == ProjectStates.Removed)
                gridItem["prj-name"].ToolTip = Translate("RemovedProject");
        }

        private void ShowMessage(string msg)
        {
            lblMessage.Text = msg;

            divData.Visible = false;
            divMessage.Visible = true;
        }

        /// <summary>
        /// A translated TimeSpan format is chosen by whole days: zero, exactly one, or more. For
        /// example, 1500 minutes is 1 day 1 hour, so timeDay is used; null returns an empty string.
        /// </summary>
        protected string GetDurationString(int? minutes)
        {
            if (!minutes.HasValue)
                return "";

            TimeSpan duration = TimeSpan.FromMinutes(minutes.Value);
            switch (duration.Days)
            {
                case 0:
                    return duration.ToString(Translate("time"));
                case 1:
                    return duration.ToString(Translate("timeDay"));
                default:
                    return duration.ToString(Translate("timeDays"));
            }
        }

        protected string GetDurationString(string minutes)
        {
            // The text is parsed with the invariant culture, so a decimal point is expected. Null
            // or empty counts as 0, and the cast truncates fractions, so "90.7" gives 90 minutes.
            double minutesValue = Convert.ToDouble(string.IsNullOrEmpty(minutes) ? "0" : minutes, CultureInfo.InvariantCulture);
            return GetDurationString((int)minutesValue);
        }
        #endregion

        #region Properties
        protected bool IsRunningFromLabProject
        {
            // The lab-only project marking in the ItemDataBound handlers depends on this
            // comparison with the current application context's project.
            get { return AppContext.Current.Project == "LAB_PROJECT"; }
        }
        #endregion
    }
}
