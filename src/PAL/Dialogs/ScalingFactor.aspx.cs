/*
 * Backs a dialog where the user edits a scaling factor for each published data set and a
 * compensate-duration flag, then previews the effect. Both grids bind to the same published report
 * items from the data sets presenter. Edits in the first grid's numeric boxes and the checkbox are
 * written straight into the shared report properties. The simulation grid is rebuilt in
 * OnPreRender on every request, with one column per non-summary measurement group. On first load
 * the item properties are kept in view state so Cancel can put them back; OK saves through the
 * reports presenter and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Resources = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;
using Res = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;
using Keys = IXVEVO.PC.PAL.PresentationModel.PALConstants.Keys;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
	public partial class ScalingFactor : IXVEVO.PC.PAL.PresentationModel.PALPageBase
	{
		#region Fields

		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ScalingFactor));

		/// <summary>
		/// Position of the row cell whose text is parsed as the report item ID and then rewritten
		/// to mark the baseline; both grids' ItemDataBound handlers use it.
		/// </summary>
		private const Int32 ID_CELL_INDEX = 2;
		/// <summary>
		/// Position of the template cell whose second child control (Controls[1]) is cast to the
		/// RadNumericTextBox that edits the factor.
		/// </summary>
		private const Int32 SCALING_CELL_INDEX = 5;
		/// <summary>
		/// View state key for the item properties captured on first load and restored by the Cancel
		/// handler.
		/// </summary>
		private const String VIEW_STATE_SCALING_FACTOR = "ScalingFactor";
		/// <summary>
		/// Cache for MeasurementTypes, filled on first use within a single page instance.
		/// </summary>
		private IEnumerable<GroupDefinition> _measurementTypes;

        
		#endregion

        #region Overriden Methods

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// The grid asks for its data through this event whenever it needs to rebind, so it
			// does not have to be bound by hand on postbacks.
			ScalingFactorGrid.NeedDataSource += ScalingFactorGrid_NeedDataSource;
			ScalingFactorGrid.AllowPaging = false;
			ScalingFactorGrid.Culture = Thread.CurrentThread.CurrentUICulture;
			ScalingFactorGrid.MasterTableView.TableLayout = GridTableLayout.Fixed;
			ScalingFactorGrid.PageSize = 4;
			ScalingFactorGrid.ItemDataBound += ScalingFactorGrid_ItemDataBound;

			factorsSimulationGrid.NeedDataSource += FactorSimulationGrid_NeedDataSource;
			factorsSimulationGrid.ItemDataBound += FactorSimulationGrid_ItemDataBound;
			factorsSimulationGrid.Culture = Thread.CurrentThread.CurrentUICulture;
			factorsSimulationGrid.MasterTableView.TableLayout = GridTableLayout.Fixed;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			lblScalingSectionNote.Text = Translate("Description_setScaling");

			//generate request only first time we load the page
			if (!IsPostBack)
			{
				chkCompensateDuration.Checked = this.ReportProperties.CompensateDuration;
			}

			TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
			TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));

			PageHeaderManager.RegisterJavascriptInclude(this, "ScalingFactor.aspx.js", ResolveUrl("~/PAL/Dialogs/ScalingFactor.aspx.js"));
			PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

			if (!IsPostBack)
			{
				// Captured only on the first GET, so later postbacks keep the state as it was when
				// the dialog opened.
				ViewState[VIEW_STATE_SCALING_FACTOR] = ReportProperties.ReportItemAdapterProperties;
			}

            SetLastFocus();

			// Users without edit permission can still change values on screen, but OK is disabled
			// so nothing is saved.
			if (!Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
			{
				//set buttons to grayed out mode
				btnOK.Enabled = false;
				btnOK.ToolTip = Resources.NotAuthorizedError;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// this should run after BP is initializes to ensure the measurement types and other BP related fields are calculated properly
			AddSimulationGridColumns();
			factorsSimulationGrid.Rebind();
		}
		#endregion

		#region UI Event Handlers

		protected void ScalingFactorGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			ScalingFactorGrid.DataSource = GetReportsData();
		}

		void ScalingFactorGrid_ItemDataBound(object sender, GridItemEventArgs e)
		{
			if (e.Item is GridDataItem)
			{
				// Parsed before " base" is appended to the cell, because int.Parse throws on any
				// text that is not an integer.
				int id = int.Parse(e.Item.Cells[ID_CELL_INDEX].Text);
				if (ReportProperties.BaselineId == id)
				{
					var obj = e.Item.Cells[ID_CELL_INDEX];
					e.Item.Cells[ID_CELL_INDEX].Text = obj.Text + " " + Translate("base");
				}

				// The reportItemId attribute is how ScalingFactor_TextChanged later learns which
				// item the box belongs to.
				var txtBox = (e.Item.Cells[SCALING_CELL_INDEX].Controls[1] as RadNumericTextBox);
				txtBox.Text = this.ReportProperties.GetScalingFactor(id).ToString();
				txtBox.Attributes["reportItemId"] = id.ToString();
			}
		}

		/// <summary>
		/// Formats an item's duration for the grid markup; anything that is not a ReportItemAdapter
		/// yields an empty string.
		/// </summary>
		protected string SetItemDuration(Object reportItem)
		{
			var item = reportItem as ReportItemAdapter;
			if (item != null)
			{
				// Fractional seconds are truncated, e.g. 90.7 s becomes 00:01:30; "hh" is the
				// hours-of-day part, so whole days are not shown.
				var durationTimeSpan = new TimeSpan(0, 0, (int)item.Duration.TotalSeconds);
				return durationTimeSpan.ToString(@"hh\:mm\:ss");
			}

			return "";
		}

		protected void ScalingFactor_TextChanged(object sender, EventArgs e)
		{
			var txtbox = sender as RadNumericTextBox;
			var reportId = 0;
			// If the attribute is missing or not numeric, reportId stays 0.
			int.TryParse(txtbox.Attributes["reportItemId"], out reportId);
			// An emptied box leaves the stored factor unchanged.
			if (txtbox.Value.HasValue)
			{
				this.ReportProperties.SetScalingFactor(reportId, txtbox.Value.Value);
			}
            
			if (Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
			{
				// A fresh GUID key keeps each registration distinct, so the client-side
				// changeWasMade() call is emitted on every change.
				ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
			}
		}

		protected void CompensateDuration_CheckedChanged(object sender, EventArgs e)
		{
			var chkbox = sender as CheckBox;
			if (chkbox != null)
			{
				// A sender that is not a CheckBox leaves the flag unchanged, but the change notice
				// below is still registered.
				this.ReportProperties.CompensateDuration = chkbox.Checked;
			}

			if (Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
			{
				ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
			}
		}


		protected void ScalingFactorGrid_ItemCommand(object source, GridCommandEventArgs e)
		{
			//handle click 'Select Row' button
			if (e.CommandName == "RowClick")
			{
				// Marks the clicked row as selected on the server when the client sends a RowClick
				// command.
				e.Item.Selected = true;
			}
		}

		#endregion

		#region Factors Simulation

		private void AddSimulationGridColumns()
		{
			// Columns are added in code on every request, so the collection is cleared first;
			// otherwise they would pile up.
			factorsSimulationGrid.MasterTableView.Columns.Clear();

			GridBoundColumn column = new GridBoundColumn();
			column.UniqueName = "DataSetID";
			column.DataField = "ID";
			column.HeaderText = Translate("DataSetID");
			column.HeaderStyle.Width = Unit.Percentage(15);
			column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
			factorsSimulationGrid.MasterTableView.Columns.Add(column);

			column = new GridBoundColumn();
			column.UniqueName = "DataSetDuration";
			column.DataField = "Duration";
			column.HeaderText = Translate("DataSetDuration");
			column.HeaderStyle.Width = Unit.Percentage(15);
			column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
			factorsSimulationGrid.MasterTableView.Columns.Add(column);

			// One column per non-summary measurement group, in MeasurementTypes order.
			var measTypes = MeasurementTypes.Select(m => m.GroupType);
			foreach (string measType in measTypes)
			{
				// Spaces are stripped so the name can serve as UniqueName and DataField;
				// FactorSimulationGrid_ItemDataBound must strip them the same way to find the
				// cell.
				string columnUniqueName = measType.Replace(" ", "");
				column = new GridBoundColumn();
				column.UniqueName = columnUniqueName;
				column.DataField = columnUniqueName;
				// Uses the translated header when a local resource exists for the stripped name,
				// otherwise the raw group type.
				column.HeaderText = GetLocalResourceObject(columnUniqueName) != null ? Translate(columnUniqueName) : measType;
				column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
				factorsSimulationGrid.MasterTableView.Columns.Add(column);
			}
		}

		protected void FactorSimulationGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			factorsSimulationGrid.DataSource = GetReportsData();
		}

        private IEnumerable<IXVEVO.PC.PAL.PresentationModel.Model.ReportItemAdapter> GetReportsData()
        {
            // Only items in the published state are shown or used for scaling calculations.
            return Presenter.GetDataSetsPresenter().ReportData.Where(a => a.IsPublishedState);
        }
        
		void FactorSimulationGrid_ItemDataBound(object sender, GridItemEventArgs e)
		{
			if (e.Item is GridDataItem)
			{
				var reportItem = (ReportItemAdapter)e.Item.DataItem;
				if (ReportProperties.BaselineId == reportItem.ID)
				{
					e.Item.Cells[ID_CELL_INDEX].Text = reportItem.ID + " " + Translate("base");
				}

				// Duration is scaled and truncated to whole seconds, e.g. 600 s with factor 1.5
				// shows "00:15:00 (x 1.5)".
				var scalingFactor = PALScalingHelper.GetDurationScaling(reportItem.ID, ReportProperties, GetReportsData());
				var durationTimeSpan = new TimeSpan(0, 0, (int)(reportItem.Duration.TotalSeconds * scalingFactor));
				(e.Item as GridDataItem)["DataSetDuration"].Text = String.Format("{0} (x {1})", durationTimeSpan.ToString(@"hh\:mm\:ss"), Math.Round(scalingFactor, 4));

				// Each measurement cell is overwritten with its computed factor as text.
				foreach (GroupDefinition groupDef in MeasurementTypes)
				{
					string cellName = groupDef.GroupType.Replace(" ", "");
					(e.Item as GridDataItem)[cellName].Text = String.Format("x {0}", GetMeasurementScalingFactor(reportItem.ID, groupDef));
				}
			}
		}
        
		private Double GetMeasurementScalingFactor(Int32 reportItemId, GroupDefinition groupDef)
		{
            // Rounded to two decimals for display, e.g. 1.2371 shows as "x 1.24".
            return Math.Round(PALScalingHelper.CalculateScalingFactor(reportItemId, groupDef, ReportProperties, GetReportsData()), 2);
		}
		#endregion

		#region Properties

		protected IEnumerable<GroupDefinition> MeasurementTypes
		{
			get
			{
				if(_measurementTypes == null)
				{
					// Where is deferred, so the cached sequence re-reads
					// MeasurementsGroupsSettings each time it is enumerated.
					_measurementTypes = ReportProperties.MeasurementsGroupsSettings.Values.Where(m => m.GroupValueType != GroupValueType.SummaryData);
				}
				return _measurementTypes;
			}
		}

		#endregion

		#region Actions
		//OK
		protected void btnOK_Click(object sender, EventArgs e)
		{
			// Persists whatever the change handlers already wrote into the report properties.
			Presenter.GetReportsPresenter().SaveReportProperties();
			// Tells the opener window to refresh and then closes this dialog.
			ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.refreshUIAfterAddingItem();closeWin();", true);
		}

		//Cancel
		protected void btnResotre_Click(object sender, EventArgs e)
		{
			//reopen prev saved state
			ReportProperties.ReportItemAdapterProperties = ViewState[VIEW_STATE_SCALING_FACTOR] as Dictionary<int, ReportItemAdapterProperties>;
			// Only closes the window; the restore happens on the server before this script runs.
			ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "closeWin();", true);
		}

		#endregion

        protected ReportProperties ReportProperties
        {
            get
            {
                // Read through the presenter on every access rather than cached, so all handlers
                // share one object.
                return Presenter.GetReportsPresenter().ReportProperties;
            }
        }
	}
}
