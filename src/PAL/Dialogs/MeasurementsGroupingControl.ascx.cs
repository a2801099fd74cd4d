/*
 * Lets the user create, edit and delete named groups of measurements for one data type, given by
 * GroupingType, using a Telerik grid of groups and two list boxes: measurements still free on the
 * left, group members on the right. The grid's selected row gives PALGroupingName, which becomes
 * the (name, GroupingType) key that SelectedGroupTuple and SelectedGroup use to look groups up in
 * ReportsPresenter's Groups. The hidden chosen-name field carries that choice across postbacks so
 * OnPreRender can highlight the row again after a rebind. List entries take the form "measurement
 * (id, id)", built from the cached Traffic map, and GroupButtonClicked strips that suffix off
 * again before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Telerik.Web.UI;
using System.Text.RegularExpressions;
using System.Threading;
using Group = IXVEVO.PC.PAL.PresentationModel.Model.Group;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
	public partial class MeasurementsGroupingControl : PALUserControl
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MeasurementsGroupingControl));
		/// <summary>
		/// Grid column that holds the group name as plain text, read by PALGroupingName and
		/// SelectGroupInGrid; it must follow the grid's column layout.
		/// </summary>
		private const int NAME_CELL_INDEX = 3;
		/// <summary>
		/// {0} takes a translated message; group names put into it are HTML-encoded by the callers.
		/// </summary>
		private const string MSG_INFO_FORMAT = "<table class='InfoMessage' style='width:100%;'><tr><td width='4%'><img src='../../Images/SVG/Default/default_info.svg' /></td><td><font color='black'>{0}</font></td></tr></table>";
		private const string MSG_WARN_FORMAT = "<table class='InfoMessage' style='width:100%;'><tr><td width='4%'><img src='../../Images/SVG/Default/default_warning.svg' /></td><td><font color='red'>{0}</font></td></tr></table>";

		/// <summary>
		/// Every group, report item and mapping lookup in this control is limited to this type, and
		/// group keys pair the name with it.
		/// </summary>
		public DataType GroupingType
		{
			get;set;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
            // Runs on every request, before any handler reads the groups.
            DataSetsPresenter.RegisterGroupsInReportItems();
			FindGroupsInMappings();
			lblMessages.Text = "";
			// Only on the first load is the selection cleared and the left list filled, with ".*"
			// matching every measurement.
			if (!IsPostBack)
			{
				hidChosenGroupName.Value = "";
				BindDataToAllMeasurementsList(".*");
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Rebind calls raise this event, so the grid always reads the current groups from
			// GetListDataSource.
			GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
			GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
			GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
			GridViewControl.GridLines = GridLines.None;
            GridViewControl.PageSize = 6;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			TelerikExtensions.AddEmptyRows(GridViewControl, GridViewControl.PageSize);
			// The hidden name is set on row click and after a save, and this restores the row
			// highlight from it.
			if (!string.IsNullOrEmpty(hidChosenGroupName.Value))
			{
				SelectGroupInGrid(hidChosenGroupName.Value);
			}
			UpdateToolBarState();
			SetNoReportItemsMessage();
		}

		protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
            GridViewControl.DataSource = GetListDataSource();
		}
        protected IEnumerable<Group> GetListDataSource()
        {
            return from g in ReportsPresenter.ReportProperties.Groups.Values
						where g.GroupType == GroupingType
						select g;
        }

        protected void RadGrid_ItemCommand(object source, GridCommandEventArgs e)
		{
		    // Ignores row clicks when no row ends up selected.
		    if (e.CommandName == "RowClick" && !string.IsNullOrEmpty(PALGroupingName))
			{
		        txtName.Text = PALGroupingName;
		        hidChosenGroupName.Value = PALGroupingName;
				BindDataToAllMeasurementsList(".*");
				BindDataToSelectedMeasurementsList();
				// A group with a stored regex locks both lists and puts its pattern back into the
				// filter box.
				if (SelectedGroup != null && !string.IsNullOrEmpty(SelectedGroup.Regex))
				{
					chkRegex.Checked = true;
					SetListsByRegex(true);
					txtFilter.Text = SelectedGroup.Regex;
					lblRegex.Text = String.Format("{0} {1}", Translate("lblRegexText"), HttpUtility.HtmlEncode(SelectedGroup.Regex));
				}
				else
				{
					chkRegex.Checked = false;
					SetListsByRegex(false);
					txtFilter.Text = "";
					lblRegex.Text = "";
				}
		    }
		}

		/// <summary>
		/// Builds the icon markup for the grid; groups with no regex get an empty string, and the
		/// tooltip text is HTML-encoded.
		/// </summary>
		protected string SetRegexIcon(object groupObj)
		{
			Group group = groupObj as Group;
			if (group != null && !string.IsNullOrEmpty(group.Regex))
			{
				string messageText = string.Format("{0} {1}", Translate("lblRegexText"), group.Regex);
				return string.Format("<img src='{1}' alt='{0}' border='0' />", HttpUtility.HtmlEncode(messageText), ConstImages.AutomaticRule);
			}
			return "";
		}

		protected void OnGroupingToolbarButtonClick(object sender, RadToolBarEventArgs e)
		{
			string command = ((RadToolBarButton)e.Item).CommandName;
			switch (command)
			{
				case "New":
					foreach (GridDataItem item in GridViewControl.Items)
					{
						item.Selected = false;
					}
					hidChosenGroupName.Value = "";
					break;
				case "Delete":
					if (SelectedGroupTuple != null)
					{
					    // The name is read before DeleteGroup so the success message can still
					    // show it once the group is gone.
					    var deletedName = SelectedGroup.Name;
						ReportsPresenter.DeleteGroup(SelectedGroup);
						UpdateControl();
						lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("Msg_DeletedSuccessfully", HttpUtility.HtmlEncode(deletedName)));
					}
					break;
			}
			// Both commands end by clearing the editor, so it shows an unselected, non-regex
			// state.
			GridViewControl.Rebind();
			txtName.Text = "";
			BindDataToAllMeasurementsList(".*");
			BindDataToSelectedMeasurementsList();
			txtFilter.Text = "";
			chkRegex.Checked = false;
			SetListsByRegex(false);
			lblRegex.Text = "";
		}

		protected void BindDataToAllMeasurementsList(string filter)
		{
			// Entries are sorted by their whole display string.
			RadListBoxAllMeasurements.DataSource = GetAvailableTrafficDataList(filter).OrderBy(a => a);
			RadListBoxAllMeasurements.DataBind();
		}

		protected void BindDataToSelectedMeasurementsList()
		{
			IList<string> measurementsList = new List<string>();
			// With no selected group, the right list is bound empty.
			if (SelectedGroup != null)
			{
				measurementsList = GetGroupedTrafficDataList(SelectedGroup);
			}
			RadListBoxGroupedMeasurements.DataSource = measurementsList;
			RadListBoxGroupedMeasurements.DataBind();
		}

		/// <summary>
		/// Fills a hidden field with the comma-joined names of this type's groups that some mapping
		/// item refers to by name. For example, groups {A, B} and mapped names {B, C, B} give "B",
		/// because Intersect also removes duplicates.
		/// </summary>
		private void FindGroupsInMappings()
		{
			hidGroupsInMappings.Value = "";
			List<string> lstGroupNames = new List<string>();
			var lstGroupsInPalCfg = from g in ReportsPresenter.ReportProperties.Groups.Values
						where g.GroupType == GroupingType
						select g.Name;

			foreach (var mapping in ReportsPresenter.ReportProperties.MeasurementMappings.Values)
			{
				lstGroupNames.AddRange(from m in mapping.MappingItems.Values
								where m.ReportItemType == GroupingType.ToString()
								select m.MappingItemName);
			}
			hidGroupsInMappings.Value = String.Join(",", lstGroupsInPalCfg.Intersect(lstGroupNames));
		}

		public void GroupButtonClicked()
		{
			var name = txtName.Text;

			var _measurements = GetMeasurementsFromGroupingList();

			// The member check runs before the name check, so an empty group is reported even when
			// the name is bad too.
			if (_measurements.Count == 0)
			{
				lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("Msg_GroupMustContainMeasurements"));
				return;
			}

			// The name is rejected if it is empty or already used by another group of this type.
			// Keeping the selected group's own name is allowed: with "Net" selected, saving as
			// "Net" passes, while saving as an existing "Cpu" fails.
			if (string.IsNullOrEmpty(name) || (ReportsPresenter.ReportProperties.Groups.ContainsKey(Tuple.Create(name, GroupingType)) && !Tuple.Create(name, GroupingType).Equals(SelectedGroupTuple)))
			{
				lblMessages.Text = string.Format(MSG_WARN_FORMAT, Translate("Msg_GroupNameExistsOrEmpty"));
				return;
			}
			// The group is updated when a selected row still exists in Groups, and created
			// otherwise. A regex is stored only while the checkbox is ticked.
			if (SelectedGroupTuple != null && ReportsPresenter.ReportProperties.Groups.ContainsKey(SelectedGroupTuple))
			{
                ReportsPresenter.UpdateMeasurementGroupings(SelectedGroupTuple, new Group(name, _measurements, GroupingType, chkRegex.Checked ? txtFilter.Text : ""));
				lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("Msg_GroupUpdatedSuccessfully"));
			}
			else
			{
				lblMessages.Text = string.Format(MSG_INFO_FORMAT, Translate("Msg_GroupCreatedSuccessfully"));
				ReportsPresenter.AddGroup(new Group(name, _measurements, GroupingType, chkRegex.Checked ? txtFilter.Text : ""));
                DataSetsPresenter.RegisterGroupsInReportItems();
			}
			GridViewControl.Rebind();
			// Makes OnPreRender select the saved group.
			hidChosenGroupName.Value = name;
		}

		protected void btnFilter_Click(object sender, EventArgs e)
		{
			BindDataToAllMeasurementsList(txtFilter.Text);
		}

		private IList<string> GetMeasurementsFromGroupingList()
		{
			IList<string> measurementNames = new List<string>();
			foreach (RadListBoxItem item in RadListBoxGroupedMeasurements.Items)
			{
				string value = item.Text;
				// Removes the " (ids)" suffix: for "Cpu (1, 2)" LastIndexOf('(') is 4, and
				// Substring(0, 3) gives "Cpu", since the -1 drops the space.
				measurementNames.Add(value.Substring(0, value.LastIndexOf('(')-1));
			}
			return measurementNames;
		}

		protected void chkRegex_CheckedChanged(object sender, EventArgs e)
		{
			bool regexEnabled = ((CheckBox)sender).Checked;
			if (regexEnabled)
			{
				// Regex mode empties the right list, binds the left list to matches of the filter,
				// moves every match to the right, and then locks both lists.
				RadListBoxGroupedMeasurements.Items.Clear();
				BindDataToAllMeasurementsList(txtFilter.Text);
				RadListBoxAllMeasurements.Transfer(RadListBoxAllMeasurements.Items, RadListBoxAllMeasurements, RadListBoxGroupedMeasurements);
				lblRegex.Text = string.Format("{0} {1}", Translate("lblRegexText"), HttpUtility.HtmlEncode(txtFilter.Text));
			}
			else
			{
				lblRegex.Text = "";
			}
			SetListsByRegex(regexEnabled);
		}

		private void SetListsByRegex(bool regexEnabled) 
		{
            RadListBoxAllMeasurements.Enabled = !regexEnabled;
			RadListBoxAllMeasurements.EnableDragAndDrop = !regexEnabled;
			RadListBoxGroupedMeasurements.EnableDragAndDrop = !regexEnabled;
		}

		private IEnumerable<string> GetAvailableTrafficDataList(string filter)
		{
		    var groupedItems = GetGroupedTrafficDataList();
		    // These are excluded: members and names of every stored group of any type, plus
		    // whatever is already in the right list.
		    var notAvailable = groupedItems.Concat(GetGroupedLeftBoxList()).Distinct().ToDictionary(a => a,a => a);
			Regex regex = null;
			// An invalid pattern throws ArgumentException here and is caught, and the iterator
			// then yields nothing, so the left list comes out empty.
			try
			{
				regex = new Regex(filter, RegexOptions.IgnoreCase);
			}
			catch (ArgumentException)
			{
			}
			if (regex == null)
				yield break;
			foreach (var measurement in Traffic.Keys)
			{
                // Each entry lists the report item IDs the measurement came from, taken from
                // Traffic.
                if (regex.IsMatch(measurement) & !notAvailable.ContainsKey(measurement))
                    yield return String.Format("{0} ({1})", measurement, String.Join(", ", Traffic[measurement]));
			}
		}

		/// <summary>
		/// Reads the measurement names back from the right list's item values, with the same suffix
		/// removal as GetMeasurementsFromGroupingList.
		/// </summary>
		private IEnumerable<string> GetGroupedLeftBoxList()
		{
			foreach (RadListBoxItem item in RadListBoxGroupedMeasurements.Items)
			{
				var value = item.Value;
				var idx = value.LastIndexOf('(');

				var key = value.Substring(0, idx - 1);
                yield return key;
			}
		}

		/// <summary>
		/// Lists the members of g as found in each published report item of this type, pairing each
		/// measurement with the distinct IDs of the items that contain it, in the order they are
		/// met.
		/// </summary>
		private IList<string> GetGroupedTrafficDataList(Group g)
		{
			var retValue = new List<string>();
			var dict = new Dictionary<string, IList<string>>();
			foreach (var item in DataSetsPresenter.ReportData.Where(item => item.ContextType == GroupingType && item.IsPublishedState))
			{
				foreach (var measurement in item.TrafficData.GetMeasurementsInGroup(g))
				{
					if (!dict.ContainsKey(measurement))
					{
						dict.Add(measurement, new List<string>());
					}
					var i = item.ID.ToString();
					if(!dict[measurement].Contains(i))
						dict[measurement].Add(i);
				}
			}
			foreach (var key in dict.Keys)
			{
				retValue.Add(String.Format("{0} ({1})", key, String.Join(", ", dict[key])));
			}
			return retValue;
		}

		/// <summary>
		/// Flattens all groups of every type, adding each group's own name after its members;
		/// duplicates remain and are removed by the caller.
		/// </summary>
		private IList<string> GetGroupedTrafficDataList()
		{
			var retValue = new List<string>();
			foreach (var gp in ReportsPresenter.ReportProperties.Groups.Values)
			{
				foreach (var measurement in gp.Measurments)
				{
					retValue.Add(measurement);
				}
				retValue.Add(gp.Name);
			}
			return retValue;
		}

		protected RadGrid GridViewControl
		{
			get { return groupingList; }
		}

		/// <summary>
		/// Called after a delete: it registers the groups again, clears the chosen name and rebinds
		/// both lists.
		/// </summary>
		public void UpdateControl()
		{
            DataSetsPresenter.RegisterGroupsInReportItems();
			GridViewControl.Rebind();
			hidChosenGroupName.Value = ""; 
			BindDataToAllMeasurementsList(".*");
			BindDataToSelectedMeasurementsList();
		}

		/// <summary>
		/// Built on first use and then reused for the life of this control instance. It maps each
		/// measurement name, taken from published report items of this type through that item's
		/// global traffic filter, to the distinct item IDs that contain it.
		/// </summary>
		private Dictionary<string, IList<string>> _traffic; 
		protected Dictionary<string, IList<string>> Traffic
		{
			get
			{
				if (_traffic == null)
				{
					_traffic = new Dictionary<string, IList<string>>();
					foreach (var item in DataSetsPresenter.ReportData)
					{
						if (item.ToReportItemInfo.ReportDataType == GroupingType && item.IsPublishedState)
						{
							var filter = ReportsPresenter.ReportProperties.GetGlobalTraficFilter(item.ID);
							var id = item.ID.ToString();
							foreach (var measurement in item.TrafficData.GetMeasurementNames(filter))
							{
								if (!_traffic.ContainsKey(measurement))
								{
									_traffic.Add(measurement, new List<string>());
								}
								if (!_traffic[measurement].Contains(id))
								{
									_traffic[measurement].Add(id);
								}
							}
						}
					}
				}
				return _traffic;
			}
		}

		protected PALPageBase MyPAL
		{
			// The presenters below are reached through the parent page on each access.
			get { return ParentPage as PALPageBase; }
		}

		protected IReportsPresenter ReportsPresenter
		{
			get { return MyPAL.Presenter.GetReportsPresenter(); }
		}

		protected IDataSetsPresenter DataSetsPresenter
		{
			get { return MyPAL.Presenter.GetDataSetsPresenter(); }
		}

	    private void UpdateToolBarState()
		{
            SetImage(NewPALGroupingToolBar, ConstImages.CreateNew);
            NewPALGroupingToolBar.ToolTip = Translate("ToolbarAddGrouping");

            SetImage(DeletePALGroupingToolBar, ConstImages.Delete);
            DeletePALGroupingToolBar.ToolTip = Translate("ToolbarDeleteGrouping");
			// Delete needs a selected row, and a missing edit permission turns it off and replaces
			// its tooltip whatever the selection.
			DeletePALGroupingToolBar.Enabled = !string.IsNullOrEmpty(PALGroupingName);
			if (!MyPAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
			{
				DeletePALGroupingToolBar.Enabled = false;
				DeletePALGroupingToolBar.ToolTip = Resources.NotAuthorizedToPerform;
			}
		}

		/// <summary>
		/// Toolbar buttons are found by position: 0 is New and 1 is Delete.
		/// </summary>
		private RadToolBarButton NewPALGroupingToolBar
		{
			get { return (RadToolBarButton)toolbar.Items[0]; }
		}

		private RadToolBarButton DeletePALGroupingToolBar
		{
			get { return (RadToolBarButton)toolbar.Items[1]; }
		}

		protected void SetNoReportItemsMessage()
		{
            // When there is no report data of this type, the grid is hidden and a message naming
            // the translated, lower-cased type is shown instead.
            if (DataSetsPresenter.ReportData == null || DataSetsPresenter.ReportData.Count(item => item.ContextType == GroupingType) == 0)
			{
				groupingList.Style.Add("display", "none");
				tblErr.Style.Add("display", "block");
                var type = Translate(GroupingType.ToString().ToLower());
                lblErr.Text = Translate("NoData", type);
			}
			else
			{
				// Otherwise the grid is shown and the error table hidden, but only when the grid
				// is not already set to display block.
				if (groupingList.Style["display"] != "block")
				{
					groupingList.Style.Add("display", "block");
					tblErr.Style.Add("display", "none");
				}
			}
		}

		/// <summary>
		/// Returns the name-cell text of the first selected row, or "" when no row is selected.
		/// </summary>
		protected string PALGroupingName
		{
			get
			{
				if (GridViewControl.SelectedItems.Count > 0)
				{
					return ((GridDataItem)GridViewControl.SelectedItems[0]).Cells[NAME_CELL_INDEX].Text;
				}
				return "";
			}
		}

		/// <summary>
		/// Null when nothing is selected; otherwise the group found in Groups under the (name,
		/// GroupingType) key.
		/// </summary>
		protected Group SelectedGroup
		{
			get
			{
				if (SelectedGroupTuple != null)
				{
					return ReportsPresenter.ReportProperties.Groups[SelectedGroupTuple];
				}
				return null;
			}
		}

		protected Tuple<string, DataType> SelectedGroupTuple
		{
			get
			{
                if (!string.IsNullOrEmpty(PALGroupingName))
                {
					return Tuple.Create(PALGroupingName, GroupingType);
                }
				return null;
			}
		}

		/// <summary>
		/// Selects every row whose name cell matches and clears the selection on all others.
		/// </summary>
		protected void SelectGroupInGrid(string groupName)
		{
			foreach (GridDataItem item in GridViewControl.Items)
			{
				item.Selected = false;
				if (item.Cells[NAME_CELL_INDEX].Text == groupName)
				{
					item.Selected = true;
				}
			}
		}
	}
}
