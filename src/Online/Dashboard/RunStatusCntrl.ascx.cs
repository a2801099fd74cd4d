#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Online.Common;

using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.BL.Online;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.LT.Model.Exceptions;
 

using System.Drawing;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.Online;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Controls;

#endregion using

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
	/// <summary>
	/// This is a user control for RunStatus page
	/// </summary>
	public partial class RunStatusCntrl : OnlineTabBaseCntrl
	{
		#region Static
	
		/// <summary>
		/// Class Logger
		/// </summary>
		private static ILTLogger _logger = LTLogger.GetLogger(typeof(RunStatusCntrl));
		/// <summary>
		/// The index of the cell that displays the name of vuser group
		/// </summary>
		private static int NAME_CELL_INDEX = 2;
		/// <summary>
		/// The group name text carries this entity. It is removed from the tooltip and used to pad
		/// the header cells.
		/// </summary>
		private static string HTML_SPACE = "&nbsp;";
		private static string HTML_BR = "<br>";
		/// <summary>
		/// The max number of requests to refresh data from server for no change reason
		/// </summary>
		private const int REFRESH_DATA_COUNTER_MAX = 2;
		/// <summary>
		/// Identifier in Session for the number of requests to refresh data from server for no change reason
		/// </summary>
		private const string REFRESH_DATA_COUNTER = "RunStatus_RefreshDataCounter";

		#endregion Static

		#region Members

		/// <summary>
		/// the id of the current run
		/// </summary>
		public int RunID { get; set; }

		/// <summary>
		/// The Identifier in Session for the number of requests to refresh data from server for no change reason(overriden from base)
		/// </summary>
		protected override string RefreshDataCounterViewStateString
		{
			// Session key for the counter of refreshes with no change. It is kept distinct so this
			// control's counter stays apart from those of other tabs.
			get
			{
				return REFRESH_DATA_COUNTER;
			}
		}
		/// <summary>
		/// The max number of requests to refresh data from server for no change reason (overriden from base)
		/// </summary>
		protected override int RefreshDataConterMax
		{
			get
			{
				return REFRESH_DATA_COUNTER_MAX;
			}
		}
		/// <summary>
		/// Presenter of the Vusers View
		/// </summary>
		internal IRunStatusPresenter Presenter { get; set; }
		/// <summary>
		/// Presenter of the Design View
		/// </summary>
		private IDesignGroupPresenter _designPresenter;

		#endregion Members

		#region Page Handler

		/// <summary>
		/// Page Load Handler
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		protected void Page_Load(object sender, EventArgs e)
		{
            _logger.Entry("Page_Load");
            PageHeaderManager.RegisterJavascriptInclude(Page, "RunStatusCntrl.ascx.js", ResolveUrl("~/Online/Dashboard/RunStatusCntrl.ascx.js"));
            // Presenter is set only when a main presenter exists for RunID. If none exists, the
            // subscription on the next line throws a null reference.
            IXVEVO.PC.Online.PresentationModel.Presenter.Presenter MainPresenter = PresenterManager.GetMainPresenter(RunID);
            if (MainPresenter != null)
            {
                Presenter = MainPresenter.GetRunStatusPresenter();
            }
            // The handler is subscribed on every request and removed in Page_Unload, so the
            // presenter holds no link to a finished page instance.
            Presenter.RunStatusDataChanged += OnRunStatusDataChanged;
			// The no-change refresh counter restarts only on first load. Postbacks keep counting.
			if (!IsPostBack)
			{
				RefreshDataCounter = 0;
			}
			_logger.Exit("Page_Load");
		}
		#endregion Page Handler

		/// <summary>
		///  Refreshes the user control, takes data from the server and updates the ui
		/// </summary>
		internal void RefreshRunStatusData()
		{
			// Each refresh counts toward RefreshDataCounter, which the base class compares against
			// RefreshDataConterMax (2).
			_logger.Entry("RefreshRunStatusData");
			Presenter.RefreshRunStatusData();
            RefreshDataCounter++;
			_logger.Exit("RefreshRunStatusData");
		}

		/// <summary>
		/// Event handling triggered by change in Running Vusers data
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		public void OnRunStatusDataChanged(Object sender, EventArgs e)
		{
			_logger.Entry("OnRunStatusDataChanged");
			// The grid is rebound first, then the update panel is refreshed, so the partial render
			// sends the new rows.
			UpdateGridData();
            Update();
			_logger.Exit("OnRunStatusDataChanged");
		}

        /// <summary>
        /// Fire web control update of a run status
        /// </summary>
        public void Update()
        {
            RunStatusUpdatePanel.Update();
        }

        public bool IsNewHashCode()
        {
            return Presenter.IsNewHashCode();
        }

		#region Grid Handlers

		/// <summary>
		/// Event handling for when a new data source is needed
		/// </summary>
		/// <param name="source">Event sender</param>
		/// <param name="e">Event arguments</param>
		protected void RunStatusRadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			_logger.Entry("RunStatusRadGrid_NeedDataSource");
			SetGridDataSource();
			_logger.Exit("RunStatusRadGrid_NeedDataSource");
		}
		#region Data Update Functions

		/// <summary>
		/// Updates the data in the grid (updating data source and binds it to the grid)
		/// </summary>
		private void UpdateGridData()
		{
			_logger.Entry("UpdateGridData");
			SetGridDataSource();
			RunStatusRadGrid.DataBind();
			_logger.Exit("UpdateGridData");
		}
		/// <summary>
		/// Updates the grid data source
		/// </summary>
		private void SetGridDataSource()
		{
			_logger.Entry("SetGridDataSource");
			// Extract the new dynamic table data from the proxy
            List<VusersStatesRow> vusersStateGridRows = Presenter.GetVusersStatesRows();
			// Assign it to the grid and bind it
			RunStatusRadGrid.DataSource = vusersStateGridRows;
			// VirtualItemCount is set to the full row count so that paging covers every row the
			// presenter returned.
			RunStatusRadGrid.VirtualItemCount = vusersStateGridRows.Count;
			// An empty list shows the online no-records template instead of an empty table.
			if (vusersStateGridRows.Count == 0)
			{
				RunStatusRadGrid.MasterTableView.NoRecordsTemplate = new OnlineNoRecordsTemplate(true);
			}
			_logger.Exit("SetGridDataSource");
		}
		#endregion Data Update Functions

		/// <summary>
		/// Event handling for when the grid creates an item
		/// </summary>
		/// <param name="source">Event sender</param>
		/// <param name="e">Event arguments</param>
		protected void RunStatusRadGrid_ItemCreated(object source, GridItemEventArgs e)
		{
			if (e.Item is GridDataItem)
			{
				GridDataItem dataItem = e.Item as GridDataItem;
				// Each data row's group name cell gets a tooltip of its name with the HTML spaces
				// removed.
				foreach (GridColumn column in RunStatusRadGrid.MasterTableView.RenderColumns)
				{
					if (column is GridBoundColumn)
					{
						if (column.UniqueName.Equals("ItemName"))
						{
							// VuserGroup Name column
							dataItem[column.UniqueName].ToolTip = ((string)dataItem.GetDataKeyValue("ItemName")).Replace(HTML_SPACE, "");
						}
					}
				}
			}
			// The pager is replaced by a custom one whose page-size combo calls the client script
			// named here.
			if (e.Item is GridPagerItem)
			{
				GridPagerItem pagerItem = e.Item as GridPagerItem;
				CreateCustomePager(pagerItem, RunStatusRadGrid, "ComboBoxRunStatusPageSize_SelectedIndexChanged(this);");
			}
		}

		/// <summary>
		/// Event handling for the change of page size
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		protected void btnPageSizeChange_Click(object sender, EventArgs e)
		{
			// The grid is rebound only when the page size really changed.
			if (ChangeGridPageSize(RunStatusRadGrid, hidPageSize.Value))
				UpdateGridData();
		}

		/// <summary>
		/// Event handling for when the grid items data is bound
		/// </summary>
		/// <param name="source">Event sender</param>
		/// <param name="e">Event arguments</param>
		protected void RunStatusRadGrid_ItemDataBound(object source, GridItemEventArgs e)
		{
			HandleGridItem(e.Item);
		}

		/// <summary>
		/// Handles the grid items
		/// Header: sets header and totals
		/// Data item/ last data item: set name of transaction and data of transaction 
		/// </summary>
		/// <param name="item">Grid item to handle</param>
		private void HandleGridItem(GridItem item)
		{
			// The header row is rebuilt on each bind from one snapshot of states. The layout is:
			// cell 2 is the name, and cells 3 and on are the state columns. headers[0] is the name
			// header, and state cell i uses headers[i-2] and totals[i-3]. For example, cell 3
			// shows headers[1] and totals[0].
			if (item.ItemType == GridItemType.Header)
			{
				List<string> headers;
				List<int> totals;
				GetColHeadersAndTotals(Presenter.GetVusersStates(), out headers, out totals);
                ((item.Controls[NAME_CELL_INDEX] as GridTableHeaderCell)).Text = headers[0] + HTML_BR + HTML_SPACE;
                string startSpan = "<span class='emphasize'>", endSpan = "</span>";
                for (int i = 3; i < item.Controls.Count; i++)
				{
					(item.Controls[i] as GridTableHeaderCell).Text = startSpan + headers[i-2] +endSpan + HTML_BR + totals[i-3];
					(item.Controls[i] as GridTableHeaderCell).ToolTip = string.Format("{0} {1}", headers[i-2], totals[i-3]);
				}
			}
            else if (item.ItemType == GridItemType.AlternatingItem ||
                     item.ItemType == GridItemType.Item)
			{
				VusersStatesRow dataRow = item.DataItem as VusersStatesRow;
				if (dataRow != null)
				{
					// The name cell carries group, script ID, load generator, column and collapse
					// state as attributes for the client script. The client script reads them back
					// into hidden fields on postback.
					WebControl nameCellWebControl = (item.Controls[NAME_CELL_INDEX] as GridTableCell);
					nameCellWebControl.Attributes["Group"] = dataRow.GroupName;
					nameCellWebControl.Attributes["ScriptId"] = GetScriptId(dataRow.GroupName).ToString();
					nameCellWebControl.Attributes["LG"] = dataRow.LgName;
					nameCellWebControl.Attributes["Column"] = "Name";
					nameCellWebControl.Attributes["Collapsed"] = dataRow.IsCollapsed.ToString();
					nameCellWebControl.Attributes["onMouseOver"] = "onVuserCellMouseOver(this);";
					for (int i = 0; i < VusersStatesColumns.NUMBER_OF_STATE_COLUMNS; i++)
					{
						// The loop index maps straight to the VusersStatesColumn enum value, so
						// the enum order must match the grid's state column order.
						VusersStatesColumn vusersStateColumnName = (VusersStatesColumn)i;
						GridTableCell vusersStateCellControl = item.Controls[NAME_CELL_INDEX + i + 1] as GridTableCell;
						vusersStateCellControl.Attributes["Column"] = vusersStateColumnName.ToString();
						vusersStateCellControl.Attributes["onMouseOver"] = "onVuserCellMouseOver(this);";
						if (vusersStateColumnName == VusersStatesColumn.PASSED)
						{
							vusersStateCellControl.Style["color"] = "green";
						}
						else if (vusersStateColumnName == VusersStatesColumn.FAILED ||
								vusersStateColumnName == VusersStatesColumn.ERROR)
						{
							vusersStateCellControl.Style["color"] = "red";
						}
					}
					// Rows that are not group rows, meaning per-generator rows, get a light grey
					// background.
					if (!dataRow.IsGroupRow)
						item.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
				}
			}
		}

		#region Vusers operations handlers
		/// <summary>
		/// Event handling for collapse / expand group
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		public void OnGroupCollapseExpandClick(Object sender, EventArgs e)
		{
			_logger.Entry("OnGroupCollapseExpandClick");
			// Collapse and expand act only when the client has set a selected group. Otherwise
			// nothing is rebound.
			string groupName = this.hidSelectedGroup.Value;
			if (!string.IsNullOrEmpty(groupName))
			{
				Presenter.CollapseOrExpandGroup(groupName);
				UpdateGridData();
			}
			_logger.Exit("OnGroupCollapseExpandClick");
		}

		/// <summary>
		/// Performs an operation on vusers (changing their state) using the presenter and the returned output to write to the server side that a change was made
		/// </summary>
		/// <param name="operationType">The type of the operation (e.g. RUN, INIT)</param>
		/// <param name="numVusers">The number of vusers to affect with the operation</param>
		internal void ChangeVusersState(VusersOperationType operationType, short numVusers)
		{
			string groupName = this.hidSelectedGroup.Value;
			string LGName = this.hidSelectedLG.Value;
            // The source state is the first state mapped to the selected column.
            VuserState fromState = VusersStatesColumns.GetAllVuserStatesForColumn(this.hidSelectedColumn.Value)[0];
            // Stops without acting if the column has no usable state, the operation is Unset, or
            // the count is 0.
            if (fromState == VuserState.Unset || operationType == VusersOperationType.Unset || numVusers == 0)
            {
                _logger.Debug(string.Format("Unable to change vuser state! operationType:{0}, numVusers:{1}, fromState:{2}", operationType, numVusers, fromState));
                return;
            }
			// With no load generator selected, the operation applies to the whole group. Otherwise
			// it applies only to that group on that generator.
			OnlineVusersOperationParams parameters = string.IsNullOrEmpty(LGName) 
                ? new OnlineVusersOperationParams(groupName, numVusers) 
                : new OnlineVusersOperationParams(groupName, LGName, numVusers);
			Presenter.ChangeVusersState(operationType, parameters, fromState);
		}

		#endregion Vusers operations handlers

		#endregion Grid Handlers

		/// <summary>
		/// The design presenter is fetched once per control instance, using the run ID of the
		/// current presenter.
		/// </summary>
		protected IDesignGroupPresenter DesignPresenter
		{
			get
			{
				if (_designPresenter == null)
				{
                    _designPresenter = PresenterManager.GetMainPresenter(Presenter.RunId).GetDesignGroupPresenter();
				}
				return _designPresenter;
			}
		}

        /// <summary>
        /// Returns the group's script ID, or -1 when the group is not found or the lookup throws.
        /// It never throws to the caller. An inactive run is logged at debug level only.
        /// </summary>
        private int GetScriptId(string groupName)
		{
			_logger.Entry(string.Format("GetScriptId. groupName={0}", groupName));
			int scriptId = -1;
            try
            {
                Group group = DesignPresenter.GroupsManager.GetGroupDataByName(groupName);
                if (group != null)
                {
                    return group.Script.ID;
                }
            }
            catch (RunIsNotActiveException ex)
            {
                _logger.Debug( string.Format("Run is not active: {0}", ex.Message));
            }
            catch (Exception ex)
            {
                _logger.Error("Failed GetScriptId", ex);
            }

			_logger.Exit(string.Format("GetScriptId. groupName={0}", groupName), scriptId);
			return scriptId;
		}
		/// <summary>
		/// Prepares the headers of the columns and calculates the number of vusers in each state.
		/// It is done in one operation in order to avoid other requests in the middle and inconsistent results.
		/// </summary>
		/// <param name="headers">Output: the headers of the columns</param>
		/// <param name="totals">Output: the total number of vusers in each state</param>
        private static void GetColHeadersAndTotals(VusersStates vusersStates, out List<String> headers, out List<int> totals)
		{
			_logger.Entry("GetColHeadersAndTotals");

			List<String> colHeaders = new List<string>();
			List<int> colTotals = new List<int>();
            colHeaders.Add(VusersStatesColumns.GetNameColumnHeader());
            for (int i = 0; i < VusersStatesColumns.NUMBER_OF_STATE_COLUMNS; i++)
			{
				colHeaders.Add(VusersStatesColumns.GetStateColumnHeader(i));
			}
            for (int i = 0; i < VusersStatesColumns.NUMBER_OF_STATE_COLUMNS; i++)
			{
				// The total for each column adds the vusers of all states mapped to it. The flag
				// argument is passed as true for every column.
				colTotals.Add(vusersStates.GetTotalVuserQuantityForStates(
                    VusersStatesColumns.GetAllVuserStatesForColumn(i), true));
			}
			headers = colHeaders;
			totals = colTotals;
			_logger.Exit("GetColHeadersAndTotals");
		}


		/// <summary>
		/// Unsubscribes from the presenter so the long-lived presenter does not keep this page
		/// instance alive. A null presenter is only logged.
		/// </summary>
		protected void Page_Unload(object sender, EventArgs e)
		{
            _logger.Entry("Page_Unload");
            if (Presenter != null)
            {
                Presenter.RunStatusDataChanged -= OnRunStatusDataChanged;
            }
            else
            {
                string strERR = "Presenter is null for RunStatusCntrl";
                _logger.Error(strERR);
        }
            _logger.Exit("Page_Unload");
   }

        internal void UpdateTransactionFilter(string filterVal)
		{
			_logger.Entry("UpdateTransactionFilter");
            Presenter.UpdateVusersStateFilter(filterVal);
			_logger.Exit("UpdateTransactionFilter");
		}

        internal string GetFilterValue()
        {
            return Presenter.VusersStateFilterValue;
        }
	}
}
