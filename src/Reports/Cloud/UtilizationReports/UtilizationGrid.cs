/*
 * Shows cloud utilization as a RadGrid with fixed columns: Project, in-use time, idle time and
 * idle cost, plus a totals footer. OnInit wires the grid events and registers the export buttons.
 * Page_Load rebuilds the columns and rebinds, and NeedDataSource supplies
 * ReportsPresenter.ReportData on each rebind. The columns never depend on presenter grouping, so
 * BindData only rebinds. Data rows mark projects whose state is not Active.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.common;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.components;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.Presentation.Translation;
using IXVEVO.PC.Web.Presentation.Util;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.UtilizationReports
{
    public class UtilizationGrid : iPCCloudViewControl
    {
        protected System.Web.UI.WebControls.Button btnExport2PDF;
        protected System.Web.UI.WebControls.Button btnExport2CSV;
        protected RadGrid reportGrid;

        /// <summary>
        /// Initialize events for reports grid and export options
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // NeedDataSource supplies rows on every Rebind, whether Page_Load or BindData triggers
            // it.
            this.GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            this.GridViewControl.ItemDataBound += new GridItemEventHandler(GridViewControl_ItemDataBound);
            this.GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            this.GridViewControl.GridLines = GridLines.None;
            // This file name is used by both the PDF and the CSV export.
            this.GridViewControl.ExportSettings.FileName = Resources.CloudUtilization;

            // Events for Telerick RadGrid functionality
            this.GridViewControl.ItemCreated += new GridItemEventHandler(GridViewControl_ItemCreated);

            // Register Export2PDF buttons as trigger/PostBackControl for UpdatePanel
            ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
            // Both export buttons must cause full postbacks, because exports write a file to the
            // response. The page must have a ScriptManager, or GetCurrent returns null.
            scriptManager.RegisterPostBackControl(this.btnExport2PDF);
            scriptManager.RegisterPostBackControl(this.btnExport2CSV);
        }

        // <summary>
        /// Generate the columns of the grid
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Columns are added in code, so they are recreated on each load before the grid
            // rebinds.
            SetGridColumns();
            this.GridViewControl.Rebind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GridViewControl.AddEmptyRows(8);
        }

        private void SetGridColumns()
        {
            // Clearing first means repeated calls replace the columns instead of adding
            // duplicates.
            this.GridViewControl.Columns.Clear();
            this.GridViewControl.MasterTableView.ColumnGroups.Clear();
            GridBoundColumn column;

            //Project
            column = new GridBoundColumn
            {
                UniqueName = "DOM_PROJ_COLUMN",
                DataField = "DOM_PROJ_COLUMN",
                HeaderText = Translate("Project")
            };
            // Only the Project column gets a fixed 160-pixel width; the three time and cost
            // columns have no width set here.
            column.HeaderStyle.Width = Unit.Pixel(160);
            column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            this.GridViewControl.MasterTableView.Columns.Add(column);

            // Create the key columns
            this.GridViewControl.MasterTableView.ClientDataKeyNames = new string[] { "PROJ_UID_COLUMN" };

            //In Use Time
            column = new GridBoundColumn
            {
                UniqueName = "TOTAL_UP_TIME",
                DataField = "TOTAL_UP_TIME",
                HeaderText = Translate("InUseTime")
            };
            this.GridViewControl.MasterTableView.Columns.Add(column);
            //Idle Time
            column = new GridBoundColumn
            {
                UniqueName = "TOTAL_IDLE_TIME",
                DataField = "TOTAL_IDLE_TIME",
                HeaderText = Translate("IdleTime")
            };
            this.GridViewControl.MasterTableView.Columns.Add(column);
            //Idle Cost
            column = new GridBoundColumn
            {
                UniqueName = "TOTAL_IDLE_COST",
                DataField = "TOTAL_IDLE_COST",
                HeaderText = Translate("IdleCost")
            };
            this.GridViewControl.MasterTableView.Columns.Add(column);
        }

        #region DataBind

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // The grid reads whatever ReportData holds at the time of the rebind.
            GridViewControl.DataSource = ReportsPresenter.ReportData;
        }

        #endregion

        #region Events of grid RadGrid

        //Grid item data bound
        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Marking applies only when IsRunningFromLabProject is set; otherwise a data row fails
            // the footer test as well and stays unchanged.
            if (e.Item is GridDataItem && IsRunningFromLabProject)
            {
                GridDataItem item = (GridDataItem)e.Item;
                string projectUid = item.GetDataKeyValue("PROJ_UID_COLUMN").ToString();
                // A project missing from ActiveProjects gets null and is left unmarked. Non-Active
                // states get the DELETED_PROJECT suffix, and only Deleted or Removed also get a
                // tooltip.
                IProjectState project = ReportsPresenter.ActiveProjects.ContainsKey(projectUid) ? ReportsPresenter.ActiveProjects[projectUid] : null;

                if (project != null && project.State != ProjectStates.Active)
                {
                    item["DOM_PROJ_COLUMN"].Text += DELETED_PROJECT;
                    if (project.State == ProjectStates.Deleted)
                        item["DOM_PROJ_COLUMN"].ToolTip = Translate("DeletedProject");
                    else
                        if (project.State == ProjectStates.Removed)
                            item["DOM_PROJ_COLUMN"].ToolTip = Translate("RemovedProject");
                }
            }
            else if (e.Item is GridFooterItem)
            {
                // Sets the totals of the footer
                GridFooterItem item = (GridFooterItem)e.Item;

                // Total text
                item["DOM_PROJ_COLUMN"].Text = Translate("Total");

                // Totals are requested with both flags false, unlike the credits grid. Each
                // returned key must be a column unique name such as TOTAL_IDLE_COST, because
                // item[key] finds the footer cell by that name.
                Dictionary<string, decimal> totals = ReportsPresenter.GetTotals(false, false);
                foreach (var total in totals.Keys)
                {
                    item[total].Text = totals[total].ToString();
                    item[total].HorizontalAlign = HorizontalAlign.Center;
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Setting DataSource to null before Rebind makes the grid raise NeedDataSource and load
        /// the current ReportData. The fixed columns are kept.
        /// </summary>
        public void BindData()
        {
            this.GridViewControl.DataSource = null;
            GridViewControl.Rebind();
        }
        #endregion

        #region Protected Controls

        protected RadGrid GridViewControl
        {
            get { return this.reportGrid; }
        }
        #endregion

        #region PDF Buttons Click Events
        protected void btnExport2PDF_Click(object sender, EventArgs e)
        {
            // Uses the same resource name as the export file name set in OnInit.
            SetPDFExportSettings(GridViewControl, Resources.CloudUtilization, true);
        }
        #endregion
        #region CSV Buttons Click Events
        protected void btnExport2CSV_Click(object sender, EventArgs e)
        {
            // Exports the master table as CSV, named by the export settings from OnInit.
            this.GridViewControl.MasterTableView.ExportToCSV();
        }
        #endregion
    }
}
