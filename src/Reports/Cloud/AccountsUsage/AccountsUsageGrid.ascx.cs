/*
 * Builds a cloud accounts-usage report grid whose columns are generated from the presenter's
 * grouping items. Each load clears and recreates the columns, then rebinds; NeedDataSource
 * supplies the presenter's ReportData. ItemDataBound marks projects that are no longer available
 * and fills the footer with totals. The PDF and CSV buttons export the grid.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dundas.Charting.WebControl;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;
using Model = IXVEVO.PC.API.Model;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Activation;
using Telerik.Web.UI.GridExcelBuilder;
using SystemException = System.SystemException;


namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage
{
	public partial class AccountsUsageGrid : iPCCloudViewControl
	{
		protected System.Web.UI.WebControls.Button btnExport2PDF;
		protected System.Web.UI.WebControls.Button btnExport2CSV;
		protected RadGrid reportGrid;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// The handlers are attached in OnInit so that the Rebind in Page_Load already raises
			// NeedDataSource and ItemDataBound.
			GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
			GridViewControl.ItemDataBound += GridViewControl_ItemDataBound;
			GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
			GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
			GridViewControl.GridLines = GridLines.None;
			GridViewControl.ExportSettings.FileName = PCWeb.Resources.CloudAccountsUsage;
			GridViewControl.ItemCreated += GridViewControl_ItemCreated;
		    // The export buttons are registered for full postbacks because an export writes a file
		    // to the response, which a partial (async) postback cannot deliver.
		    ScriptManager.GetCurrent(Page).RegisterPostBackControl(btnExport2PDF);
            ScriptManager.GetCurrent(Page).RegisterPostBackControl(btnExport2CSV);
        }
			
		protected void Page_Load(object sender, EventArgs e)
		{
			LoadData();
		}
		
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Runs after base.OnPreRender and pads the bound grid with 8 empty rows.
			GridViewControl.AddEmptyRows(8);
		}
		
		private void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
		{
			if (e.Item is GridDataItem && IsRunningFromLabProject)
			{
				var item = (GridDataItem)e.Item;
				var projID = item.GetDataKeyValue("PROJ_UID_COLUMN").ToString();
				// Projects missing from ActiveProjects are left unmarked; any state other than
				// Available gets the DELETED_PROJECT suffix, and Deleted or Removed also get a
				// matching tooltip.
				var project = ReportsPresenter.ActiveProjects.ContainsKey(projID) ? ReportsPresenter.ActiveProjects[projID] : null;
				if (project != null && project.State != ProjectStates.Available)
				{
					item["DOM_PROJ_COLUMN"].Text += DELETED_PROJECT;
					if (project.State == ProjectStates.Deleted)
					{
						item["DOM_PROJ_COLUMN"].ToolTip = Translate("DeletedProject");
					}
					else if (project.State == ProjectStates.Removed)
					{
						item["DOM_PROJ_COLUMN"].ToolTip = Translate("RemovedProject");
					}
				}
			}
			else if (e.Item is GridFooterItem)
			{
				var footer = (GridFooterItem)e.Item;
				footer["DOM_PROJ_COLUMN"].Text = Translate("Total");
				// Each totals key is used as a column unique name, so keys must match the
				// generated COST/INSTANCES names.
				var totals = ReportsPresenter.GetTotals(true,true);
              foreach (string column in totals.Keys)
              {
                  footer[column].Text = totals[column].ToString();
                  footer[column].HorizontalAlign = HorizontalAlign.Center;
              }
                
            }
		}

		private void GridViewControl_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
		{
		    GridViewControl.DataSource = ReportsPresenter.ReportData;
		}


		public void LoadData()
		{
			SetGridColumns();
			GridViewControl.Rebind();
		}

		private void SetGridColumns()
		{
			// Columns and groups are cleared first, so calling this on every load does not
			// duplicate them.
			GridViewControl.Columns.Clear();
			GridViewControl.MasterTableView.ColumnGroups.Clear();
			foreach (var item in ReportsPresenter.GroupingItems)
			{
				var columnGroup = new GridColumnGroup { HeaderText = item, Name = item };
                if (IsSetHorizontalScroller)
                {
                    columnGroup.HeaderStyle.Width = Unit.Pixel(200);
                }
				GridViewControl.MasterTableView.ColumnGroups.Add(columnGroup);
			}
			var gridColumn = new GridBoundColumn { UniqueName = "DOM_PROJ_COLUMN", DataField = "DOM_PROJ_COLUMN", HeaderText = Translate("Project") };
			gridColumn.HeaderStyle.Width = new Unit(160);
			gridColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
			GridViewControl.MasterTableView.Columns.Add(gridColumn);
			GridViewControl.MasterTableView.ClientDataKeyNames = new string[] { "PROJ_UID_COLUMN" };
			// For each grouping item, spaces become underscores to form column names: "Load Test"
			// yields "Load_Test_COST" (double) and "Load_Test_INSTANCES" (int), both under the
			// group "Load Test". Empty cells show "0".
			foreach (var item in ReportsPresenter.GroupingItems)
			{
				var name = item.Replace(' ', '_');
				gridColumn = new GridBoundColumn { UniqueName = string.Format("{0}_{1}", name, "COST"), DataField = string.Format("{0}_{1}", name, "COST"), HeaderText = Translate("Credits"), ColumnGroupName = item };
				gridColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				gridColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			    if (IsSetHorizontalScroller)
			    {
			        gridColumn.ItemStyle.Width = Unit.Pixel(104);
			        gridColumn.FooterStyle.Width = Unit.Pixel(97);
			    }
			    gridColumn.EmptyDataText = "0";
				gridColumn.DataType = typeof(double);
				GridViewControl.MasterTableView.Columns.Add(gridColumn);
				gridColumn = new GridBoundColumn
								{
									UniqueName = string.Format("{0}_{1}", name, "INSTANCES"),
									DataField = string.Format("{0}_{1}", name, "INSTANCES"),
									HeaderText = Translate("Hosts"),
									ColumnGroupName = item
								};
			    if (IsSetHorizontalScroller)
			    {
			        gridColumn.ItemStyle.Width = Unit.Pixel(104);
			        gridColumn.FooterStyle.Width = Unit.Pixel(97);
			    }
				gridColumn.EmptyDataText = "0";
				gridColumn.DataType = typeof(int);
				GridViewControl.MasterTableView.Columns.Add(gridColumn);
			}
		}
		public void BindData()
		{
			// Clears the data source before regenerating columns; after that it does the same as
			// LoadData.
			GridViewControl.DataSource = null;
			SetGridColumns();
			GridViewControl.Rebind();
		}
		protected RadGrid GridViewControl { 
			get
			{
				return reportGrid;
			} 
		}
	    protected void btnExport2PDF_Click(object sender, EventArgs e)
	    {
	        SetPDFExportSettings(GridViewControl, PCWeb.Resources.CloudAccountsUsage, true);
	    }

	    protected void btnExport2CSV_Click(object sender, EventArgs e)
	    {
	        GridViewControl.MasterTableView.ExportToCSV();
	    }
	}
}
