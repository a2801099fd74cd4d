/*
 * Shows the user's reservations in a paged RadGrid with event log and host allocation tabs below
 * it, and drives the toolbar actions for the selected reservation. GetListDataSource loads
 * reservations from the reservations presenter, moves the selected one to the top, converts them
 * to a DataTable and restores the saved page index. OnPreRender applies the reservation filter,
 * marks the selected row, sizes the splitter panes, rebinds and then sets each toolbar button from
 * the permissions and the selected reservation's state. Abort and delete clicks call the
 * presenter, reset the selected id to -1 and refresh the web part. The Show* helpers render the
 * HTML for individual cells.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Model.Impl.TimeslotModel;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;
using ConstImages = IXVEVO.PC.Web.UI.UserSite.Images.ConstImages;

#endregion

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	[TrackPageVisits]
	public class TimeSlotGridView : iPCGridViewControl
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TimeSlotGridView));

		#region Constants

		/// <summary>
		/// These names double as toolbar command names matched in ExecuteCommand and as resource
		/// keys for the button messages.
		/// </summary>
		private const string ABORT_RESERVATION = "AbortTimeslot";
		private const string DELETE_RESERVATION = "DeleteTimeslot";

		/// <summary>
		/// Position of the cell holding the reservation id, used by OnPreRender when it marks the
		/// selected row.
		/// </summary>
		private const int RESERVATION_ID_CELL_INDEX = 2;
		protected const int WEB_PART_PADDING = 134;

		#endregion

		#region Protected controles

		protected HtmlGenericControl divRadSplitter;
		protected RadToolBar toolbar;

		protected ImageButton btnSelectedColumn;

		protected RadSplitter mainTimeslotGridSplitter;

		protected RadPane RadpaneGrid;
		protected RadGrid list;

		protected RadSplitBar Radsplitbar4;
		protected RadPane Radpane5;
		protected HtmlGenericControl divTabStrip;
		protected TabStrip TimeslotViews;
		protected RadMultiPage TimeslotPages;

		protected RadPageView pageTimeslotEventLog;
		protected EventLog EventLogControl;

		protected RadPageView pageTimeslotHostAllocation;
		protected HostAllocation HostAllocation;

		#endregion

		#region Event Handlers

		/// <summary>
		/// The event log type, tabs and padding are set before base.OnInit so the base grid setup
		/// sees them; the padding works out to 134 + 62 = 196.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// defines the type of the event log items to view.
			EventLogControl.EventLogType = EventLogType.ReservationOnly;
			
			SetTabStrip();

			this.IsRebindInClient = true;
			GridRadPanePadding = WEB_PART_PADDING + 62;

			base.OnInit(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			var filter = new Filter(FilterMode.Reservation);
			SetFilter(filter);

			// Selection is marked on the current items before base.OnPreRender, by comparing the
			// id cell text with the selected id; SetSelectedRow applies it again after the rebind.
			if (Presenter.SelectedReservationId > 0)
			{
				// jump so select reservation be exist in all reservations
				foreach (GridDataItem item in GridViewControl.Items)
				{
					if (item.Cells[RESERVATION_ID_CELL_INDEX].Text == Presenter.SelectedReservationId.ToString())
					{
						item.Selected = true;
						break;
					}
				}
			}

			SetElementsHeight();

			base.OnPreRender(e);

			// Rebinding happens after the base pre-render, and the toolbar state is computed last
			// so it reflects the final selection.
			GridViewRebind(Presenter.IsBindNeeded());
			SetSelectedRow();

			UpdateToolBarState();
		}

		#endregion

		#region Methods
		/// <summary>
		/// The event pane is sized only when expanded, e.g. ViewHeight 900 gives a splitter of 807;
		/// with no stored grid height the event pane gets 368, the grid 807-368-19 = 420 and the
		/// event log grid 308.
		/// </summary>
		private void SetElementsHeight()
		{
			// compute splitter height
			mainTimeslotGridSplitter.Height = ViewHeight - 57 - 36;
			var splitterHeight = (int)mainTimeslotGridSplitter.Height.Value;
			var gridPaneHeight = (int)RadpaneGrid.Height.Value;
			if (!Radpane5.Collapsed)
			{
				int eventControlPaneHeight = 0;
				if (gridPaneHeight <= 0)
				{
					eventControlPaneHeight = 368; //doesn't include paneEventsToolbar height
					gridPaneHeight = splitterHeight - eventControlPaneHeight - 19;
				}
				else
				{
					// if height was stored in view state calculate event control height
					eventControlPaneHeight = splitterHeight - gridPaneHeight - 19;
				}

				// Each height is applied only when it is positive, so a small view height leaves
				// the earlier sizes in place.
				if (eventControlPaneHeight > 0)
					Radpane5.Height = eventControlPaneHeight;
				if (gridPaneHeight > 0)
					RadpaneGrid.Height = gridPaneHeight;
				var eventLogControlHeight = eventControlPaneHeight - 60;
				if (eventLogControlHeight > 0)
				{
					EventLogControl.EventLogGrid.Height = eventLogControlHeight;
					// used to enable scrooling when event log grid is disabled during loading
					EventLogControl.DisabledPanel.Style.Add("height", eventLogControlHeight + "px");
					pageTimeslotEventLog.Height = eventLogControlHeight;
				}

			}
		}

		private void SetTabStrip()
		{
			TimeslotViews.CurrTabStrip.MultiPageID = TimeslotPages.UniqueID;
			TimeslotViews.CurrTabStrip.OnClientTabSelected = "Timeslot_OnClientTabSelected";

			// The event log tab is selected and page index 0 is set together so the visible tab
			// and page agree on first render.
			var eventLogTab = new RadTab(Translate("ViewTimeslotEventLog")) { Selected = true };
			TimeslotPages.SelectedIndex = 0;
			var hostAllocTab = new RadTab(Translate("ViewHostAllocation"));

			eventLogTab.PageViewID = pageTimeslotEventLog.UniqueID;
			hostAllocTab.PageViewID = pageTimeslotHostAllocation.UniqueID;

			// Assigning a new array sets the tab list on every init.
			TimeslotViews.Tabs = new[] { eventLogTab, hostAllocTab };
		}

		#endregion

		#region Properties

		/// <summary>
		/// Each button is located by its toolbar position, so the markup order must stay calendar,
		/// create, edit, abort, delete.
		/// </summary>
		private RadToolBarButton CalendarView
		{
			get { return (RadToolBarButton)toolbar.Items[0]; }
		}

		private RadToolBarButton CreateNew
		{
			get { return (RadToolBarButton)toolbar.Items[1]; }
		}

		private RadToolBarButton Edit
		{
			get { return (RadToolBarButton)toolbar.Items[2]; }
		}

		private RadToolBarButton AbortToolBar
		{
			get { return (RadToolBarButton)toolbar.Items[3]; }
		}

		private RadToolBarButton DeleteToolBar
		{
			get { return (RadToolBarButton)toolbar.Items[4]; }
		}

		protected override RadGrid GridViewControl
		{
			get { return list; }
		}

		/// <summary>
		/// Messages are picked in order, so the "different project" texts are assigned last and win
		/// over the "not open" and "not future" texts when several conditions hold.
		/// </summary>
		private void UpdateToolBarState()
		{
			SetImage(CalendarView, ConstImages.TimeslotIconCalendarView);
			var abortMessage = GetLocalResourceObject(ABORT_RESERVATION).ToString();
			var deleteMessage = GetLocalResourceObject(DELETE_RESERVATION).ToString();
			var editMessage = GetLocalResourceObject("EditTimeslot").ToString();
			var createMessage = GetLocalResourceObject("CreateTimeslot").ToString();

			toolbar.Attributes.Add("IsAllowEditReservation", Presenter.Permissions.IsAllowEditReservation.ToString());
			toolbar.Attributes.Add("IsAllowCreateReservation", Presenter.Permissions.IsAllowCreateReservation.ToString());

            toolbar.Attributes.Add("IsAllowFreeReservation", Presenter.Permissions.IsAllowFreeReservation.ToString());            
            toolbar.Attributes.Add("IsAllowDeleteReservation", Presenter.Permissions.IsAllowDeleteReservation.ToString());
            
			bool isAnyItemSelected = false;
			bool isEditable, isOpened, isFutureReservation, isUnderActiveProject;
			isEditable = isOpened = isFutureReservation = isUnderActiveProject = false;

			// Any id of zero or less, or of a reservation no longer found, counts as no selection
			// and leaves every flag false.
			if (ReservationID > 0)
			{
                IReservation reservation = Presenter.Get(ReservationID);
				if (reservation != null)
				{
					isEditable = reservation.IsEditable;
					isOpened = reservation.IsReservationOpened;
					isFutureReservation = reservation.IsFutureReservation;
					isUnderActiveProject = reservation.IsBelongsToActiveProject;
					isAnyItemSelected = true;
				}
			}

			if (isAnyItemSelected)
			{
				// The selected id is passed as the edit button's command argument.
				Edit.CommandArgument = ReservationID.ToString();
				if (!isOpened)
				{
					abortMessage = GetLocalResourceObject("TimeslotNotOpen").ToString();
				}

				if (!isFutureReservation)
				{
					deleteMessage = GetLocalResourceObject("TimeslotNotFuture").ToString();
					editMessage = GetLocalResourceObject("EditTimeslotNotFuture").ToString();
				}

				if (!isUnderActiveProject)
				{
					abortMessage = GetLocalResourceObject("AbortTimeslotFromDifferentProject").ToString();
					deleteMessage = GetLocalResourceObject("DeleteTimeslotFromDifferentProject").ToString();
					editMessage = GetLocalResourceObject("EditTimeslotFromDifferentProject").ToString();
				}
			}

			SetToolBarButtonState(CreateNew, createMessage, Presenter.Permissions.IsAllowCreateReservation, ConstImages.CreateNew);
			// Edit depends on the reservation's IsEditable flag and the edit permission; abort
			// needs an open reservation, delete a future one, and both need one under the active
			// project plus their own permission.
			SetToolBarButtonState(Edit, editMessage, isEditable, Presenter.Permissions.IsAllowEditReservation, ConstImages.Edit);
            SetToolBarButtonState(AbortToolBar, abortMessage, isAnyItemSelected && isOpened && isUnderActiveProject, Presenter.Permissions.IsAllowFreeReservation, ConstImages.TimeslotIconAbort);
            SetToolBarButtonState(DeleteToolBar, deleteMessage, isAnyItemSelected && isFutureReservation && isUnderActiveProject, Presenter.Permissions.IsAllowDeleteReservation, ConstImages.Delete);
		}

		protected int ReservationID
		{
			get { return Presenter.SelectedReservationId; }
		}

		#endregion

		#region

		/// <summary>
		/// Event Handler that binds all reservations to grid.
		/// </summary>
		protected override object GetListDataSource()
		{
			// Presenter.Get() returns the list that is reordered in place below.
			IList<IReservation> reservations = Presenter.Get();
			
			// The selected reservation is moved to the top so it lands on the first page; if the
			// id is not in the list, the list is left as it is.
			if (Presenter.SelectedReservationId > 0)
			{
				// jump so select reservation be exist in all reservations
				var selectedReservation =
					reservations.FirstOrDefault(a => a.Id == Presenter.SelectedReservationId);
				if (selectedReservation != null)
				{
					reservations.Remove(selectedReservation);
					reservations.Insert(0, selectedReservation);
				}
			}

			var dtReservations = IPC.DataHelper.GetDataTableFromCollection(reservations);

			// The saved page index is used only if it is below the page count, e.g. a saved index
			// of 3 with 3 pages is ignored and the current page stays.
			GridSettingsCollection gridSettings = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.Reservation);
			if (gridSettings != null)
			{
				int gridPageIndex = gridSettings.CurrentPageIndex;

				if (GridViewControl.MasterTableView.PageCount > gridPageIndex)
					GridViewControl.MasterTableView.CurrentPageIndex = gridPageIndex;
			}

			// The empty flag makes the Show* cell helpers return a non-breaking space instead of
			// reading row values.
			if (dtReservations.Rows.Count == 0)
			{
				IsEmptyDataSourceGrid = true;
			}
			// Reset number of total pages.
			GridViewControl.MasterTableView.VirtualItemCount = reservations.Count;
			return dtReservations;
		}

        private IReservationsPresenter Presenter
		{
            get { return ((iPCPersistPage)IPC).Presenter.GetReservationsPresenter(); }
		}

		protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
		{
			// Commands other than abort and delete fall through the switch and do nothing here.
			var button = e.Item as RadToolBarButton;
			ExecuteCommand(button.CommandName);
		}

		#endregion

		#region Public Methods

		private void ExecuteCommand(string commandName)
		{
			switch (commandName)
			{
				case ABORT_RESERVATION:
					AbortReservation();
					break;
				case DELETE_RESERVATION:
					DeleteReservation();
					break;
			}

		}

		/// <summary>
		/// Abort runs only for a positive selected id; afterwards the selection is set to -1 so the
		/// next render shows no selected reservation, and the web part is refreshed. A non-positive
		/// id is only logged.
		/// </summary>
		private void AbortReservation()
		{
			if (Presenter.SelectedReservationId > 0)
			{
				Presenter.Abort();
				Presenter.SelectedReservationId = -1;
				CurrentWebPart.OnRefreshHandler();
			}
			else
				_logger.Warn(string.Format("unable to abort reservation, Selected reservation Id : {0} ", Presenter.SelectedReservationId));
		}

		/// <summary>
		/// Same flow as abort, but it calls DeleteFutureReservation on the presenter.
		/// </summary>
		private void DeleteReservation()
		{
			if (Presenter.SelectedReservationId > 0)
			{
				Presenter.DeleteFutureReservation();
				Presenter.SelectedReservationId = -1;
				CurrentWebPart.OnRefreshHandler();
			}
			else
				_logger.Warn(string.Format("unable to delete reservation, Selected reservation Id : {0} ", Presenter.SelectedReservationId));
		}

		/// <summary>
		/// Refresh active view, by calling JS function to raise it, and then calling on its PREENDER function.
		/// </summary>
		protected void RefreshView()
		{
			ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "RefreshActiveView();", true);
		}

		/// <summary>
		/// Matches the "Id" column text against the selected id; -1 matches nothing, and because
		/// there is no break every matching row is selected.
		/// </summary>
		private void SetSelectedRow()
		{
			for (int i = 0; i < GridViewControl.Items.Count; i++)
				if (GridViewControl.MasterTableView.Items[i]["Id"].Text.Equals(Presenter.SelectedReservationId.ToString()))
					GridViewControl.MasterTableView.Items[i].Selected = true;
		}

		protected string ShowCheckBox(object timeSlotObj, string property)
		{
			DataRowView timeSlotDataRow = timeSlotObj as DataRowView;
			string isTrueMessageImg = "&nbsp;";
			if (timeSlotDataRow != null && !IsEmptyDataSourceGrid)
			{
				bool show;
				// A value that does not parse as a boolean counts as false and shows the invalid
				// icon; "True" shows the OK icon.
				bool.TryParse(timeSlotDataRow[property].ToString(), out show);
				isTrueMessageImg = show
					? string.Format("<img src='{0}'/>", ConstImages.OKIcon)
					: string.Format("<img src='{0}'/>", ConstImages.InvalidIcon);
			}

			return isTrueMessageImg;
		}

		protected string ShowOpenStatus(object timeSlotObj)
		{
			DataRowView timeSlotDataRow = timeSlotObj as DataRowView;
			
			if (timeSlotDataRow != null && !IsEmptyDataSourceGrid)
				return timeSlotDataRow["OpenStatusHtml"].ToString();
			return "&nbsp;";
		}

		protected string ShowTypeIcon(object timeSlotObj, string property)
		{
			DataRowView timeSlotDataRow = timeSlotObj as DataRowView;
			string typeIconMessageImg = "&nbsp;";
			if (timeSlotDataRow != null && !IsEmptyDataSourceGrid)
			{
				var typeIconMessage = timeSlotDataRow[property].ToString();
				// Only the three listed type names get an icon with the name as alt text; any
				// other value renders a non-breaking space.
				switch (typeIconMessage)
				{
					case "LoadTest":
						typeIconMessageImg = string.Format("<img src='{0}' alt='{1}'/>", ConstImages.TestIcon, typeIconMessage);
						break;
					case "Maintenance":
						typeIconMessageImg = string.Format("<img src='{0}' alt='{1}'/>", ConstImages.HostIcon, typeIconMessage);
						break;
					case "DataProcessing":
						typeIconMessageImg = string.Format("<img src='{0}' alt='{1}'/>", ConstImages.DataProcessingIcon, typeIconMessage);
						break;
				}
			}
			return typeIconMessageImg;
		}

		protected string ShowDuration(object timeSlotObj)
		{
			DataRowView timeSlotDataRow = timeSlotObj as DataRowView;
			// Reads the prebuilt HTML column from the row; null rows or an empty grid render a
			// non-breaking space.
			if (timeSlotDataRow != null && !IsEmptyDataSourceGrid)
				return timeSlotDataRow["DurationInMinutesHtml"].ToString();
			return "&nbsp;";
		}
		#endregion

	}
}
