/*
 * Shows credits by type as a RadGrid. It has one Project column, then, for each grouping item, a
 * column group holding a Credits column and a Hosts column, plus a footer of totals. Columns are
 * rebuilt from ReportsPresenter.GroupingItems in Page_Load and again in BindData, clearing earlier
 * columns and groups each time. Every Rebind pulls ReportsPresenter.ReportData through
 * NeedDataSource. Data rows mark projects whose state is not Active, and the PDF and CSV buttons
 * export the grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.common;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.components;
using IXVEVO.PC.Web.Presentation.IO;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.Presentation.Reports;
using IXVEVO.PC.Web.Presentation.user;
using IXVEVO.PC.Web.Presentation.Util;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Translation;
using System.IO.Compression;
using IXVEVO.PC.Web.Model.Api;
using System.Threading;
using IXVEVO.PC.Web.Presentation.logging;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports
{
    public class CreditsByTypeGrid : iPCCloudViewControl
    {
        protected System.Web.UI.WebControls.Button btnExport2PDF;
        protected System.Web.UI.WebControls.Button btnExport2CSV;
        protected RadGrid reportGrid;

        /// <summary>
        /// Initialize events for reports, grid and export options
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // NeedDataSource supplies the rows whenever the grid rebinds, so the grid shows
            // whatever ReportData holds at that moment.
            this.GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            this.GridViewControl.ItemDataBound += new GridItemEventHandler(GridViewControl_ItemDataBound);
            // Number formatting in the grid follows the request thread's UI culture.
            this.GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            this.GridViewControl.GridLines = GridLines.None;
            // This file name is used by both the PDF and the CSV export.
            this.GridViewControl.ExportSettings.FileName = Resources.CloudCreditsByType;


            // Events for Telerick RadGrid functionality
            this.GridViewControl.ItemCreated += new GridItemEventHandler(GridViewControl_ItemCreated);

            // Register Export2PDF buttons as trigger/PostBackControl for UpdatePanel
            ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
            // Both export buttons must cause full postbacks, because an export writes a file to
            // the response, which a partial update cannot deliver. ScriptManager.GetCurrent
            // returns null if the page has no ScriptManager.
            scriptManager.RegisterPostBackControl(this.btnExport2PDF);
            scriptManager.RegisterPostBackControl(this.btnExport2CSV);
        }

        /// <summary>
        /// Generate the columns of the grid
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Columns depend on the presenter's current grouping items, so they are rebuilt on
            // each load before the grid rebinds.
            SetGridColumns();
            this.GridViewControl.Rebind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GridViewControl.AddEmptyRows(8);
        }

        void SetGridColumns()
        {
            // Clearing both collections first keeps repeated calls, such as Page_Load followed by
            // BindData, from adding duplicate columns or groups.
            this.GridViewControl.Columns.Clear();
            this.GridViewControl.MasterTableView.ColumnGroups.Clear();
            GridBoundColumn column;

            foreach (string group in ReportsPresenter.GroupingItems)
            {
                var newGroup = new GridColumnGroup()
                {
                    HeaderText = group,
                    Name = group
                };
                
                // With the horizontal scroller, fixed pixel widths keep group headers aligned with
                // the cell widths set below.
                if (IsSetHorizontalScroller)
                {
                    newGroup.HeaderStyle.Width = Unit.Pixel(200);
                }
                this.GridViewControl.MasterTableView.ColumnGroups.Add(newGroup);

            }

            //Project
            column = new GridBoundColumn
            {
                UniqueName = "DOM_PROJ_COLUMN",
                DataField = "DOM_PROJ_COLUMN",
                HeaderText = Translate("Project")
            };
            column.HeaderStyle.Width = Unit.Pixel(160);
            column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            this.GridViewControl.MasterTableView.Columns.Add(column);

            // Create the key columns
            this.GridViewControl.MasterTableView.ClientDataKeyNames = new string[] { "PROJ_UID_COLUMN" };

            // Each grouping item yields two data fields named after the item with spaces replaced
            // by underscores. For example, "Large VM" gives Large_VM_COST and Large_VM_INSTANCES,
            // and ReportData must contain those names. ColumnGroupName uses the unchanged item so
            // it matches the group Name added above.
            foreach (string group in ReportsPresenter.GroupingItems)
            {
                string normalizedName = group.Replace(' ', '_');
                column = new GridBoundColumn
                {
                    UniqueName = String.Format("{0}_{1}", normalizedName,
                        "COST"),
                    DataField = String.Format("{0}_{1}", normalizedName,
                        "COST"),
                    HeaderText = Translate("Credits"),
                    ColumnGroupName = group
                };
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                if (IsSetHorizontalScroller)
                {
                    column.ItemStyle.Width = Unit.Pixel(104);
                    column.FooterStyle.Width = Unit.Pixel(97);
                }
                // Empty cells show 0. Credits columns are typed double and Hosts columns int.
                column.EmptyDataText = "0";
                column.DataType = typeof (double);
                this.GridViewControl.MasterTableView.Columns.Add(column);

                //Hosts
                column = new GridBoundColumn
                {
                    UniqueName = String.Format("{0}_{1}", normalizedName,
                        "INSTANCES"),
                    DataField = String.Format("{0}_{1}", normalizedName,
                        "INSTANCES"),
                    HeaderText = Translate("Hosts"),
                    ColumnGroupName = group
                };
                if (IsSetHorizontalScroller)
                {
                    column.ItemStyle.Width = Unit.Pixel(104);
                    column.FooterStyle.Width = Unit.Pixel(97);
                }
                column.EmptyDataText = "0";
                column.DataType = typeof(int);
                this.GridViewControl.MasterTableView.Columns.Add(column);
            }
        }

        #region DataBind

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = ReportsPresenter.ReportData;
        }

        #endregion

        #region Events of grid RadGrid

        //Grid item data bound
        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Marking applies only when IsRunningFromLabProject is set. Otherwise a data row falls
            // through to the footer test, fails it, and stays unchanged.
            if (e.Item is GridDataItem && IsRunningFromLabProject)
            {
                GridDataItem item = (GridDataItem)e.Item;
                string projectUid = item.GetDataKeyValue("PROJ_UID_COLUMN").ToString();
                // A project missing from ActiveProjects gets null and is left unmarked. Any state
                // other than Active gets the DELETED_PROJECT suffix, but only Deleted and Removed
                // also get a tooltip.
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

                // Each key is used as a column unique name to find the footer cell, so keys must
                // match names built in SetGridColumns, such as Large_VM_COST. Values are formatted
                // with decimal.ToString in the current culture.
                Dictionary<string, decimal> totals = ReportsPresenter.GetTotals(true, true);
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
        /// Clearing DataSource, rebuilding the columns and calling Rebind makes the grid raise
        /// NeedDataSource again. The grid then picks up the current grouping items and ReportData
        /// after a report type change.
        /// </summary>
        public void BindData()
        {
            this.GridViewControl.DataSource = null;
            SetGridColumns();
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
            // Passes the grid and the same resource name used for the export file name in OnInit.
            SetPDFExportSettings(GridViewControl, Resources.CloudCreditsByType, true);
        }
        #endregion
        #region CSV Buttons Click Events
        protected void btnExport2CSV_Click(object sender, EventArgs e)
        {
            // Exports the master table as CSV using the export settings set in OnInit.
            this.GridViewControl.MasterTableView.ExportToCSV();
        }
        #endregion
    }
}
