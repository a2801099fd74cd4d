/*
 * Serves the dashboard's client script as a session-enabled ASMX script service: every web method
 * is marked [WebMethod(true)], so it reads and changes per-user state through
 * UI.UserSite.TypedSession and its iPCPresenter. Most grid methods first apply a selection or
 * filter to a session presenter, record the sort and page in grid personalization, and then fetch,
 * sort and page the presenter's list. They return an anonymous object with TotalRowsCount and
 * Rows. Selection setters also write user settings, which are saved through UsProvider right after
 * each change. Other methods toggle stored preferences, move PAL tree items, build close-list
 * values for column filters, and report task progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using IXVEVO.LT.Logger;
using IXVEVO.PC.API.Common;
using IXVEVO.PC.Activation;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.DynamicHostProvision;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.QC.Common;
using IXVEVO.PC.RTS;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.Presentation.Permissions;
using IXVEVO.PC.Web.Presentation.Table;
using IXVEVO.PC.Web.Presentation.Utils;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using Mercury.PC.Web.UI;
using Mercury.PC.Web.UI.Wizards.SetupWizard;
using PC_DynamicHostProvision.WebUI.Utils;
using UI = IXVEVO.PC.Web.UI;
using Web = IXVEVO.PC.Web;

namespace Services
{
	[WebService(Namespace = "http://loadtesting.example/PerformanceCenter/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[ToolboxItem(false)]
	[ScriptService]
	public class DashboardService : WebService {

		/// <summary>
		/// Item returned by GetProgressOfActiveTasks; RunId is 0 when the task description yields
		/// no run number.
		/// </summary>
		public struct ProgressDetails
		{
			public int RunId { get; set; }
			public int Progress { get; set; }
		}
		#region Internal Classes

        /// <summary>
        /// Settings key under which the template filter returned by the runs presenter's
        /// SetSelectedRun is stored, each time a run is selected.
        /// </summary>
        protected const string USER_TEMPLATES_SETTINGS_KEY = "UserTemplatesSettings";

		/// <summary>
		/// Shared by all requests; used only by OpenRunDashboard to log the message of a failed
		/// launch.
		/// </summary>
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DashboardService));

		#endregion

		#region Dashboard Methods

		[WebMethod(true)]
		public void RenamePersonalPerspective(int id, string name)
		{
			// The stored value is a comma-separated list of "id|name" pairs, for example
			// "3|Mine,7|Team".
			string userTemplates = UI.UserSite.TypedSession.UserSettings.GetAspectValue(Web.UI.Personalization.Aspects.General, "UserTemplates");
			if (!string.IsNullOrEmpty(userTemplates))
			{
				// Empty entries from doubled or trailing commas are dropped, and each id goes
				// through int.Parse, so a non-numeric id makes the call throw.
				iPCTemplate[] perspectives = userTemplates.Split(',').Where(currPerspective => !string.IsNullOrEmpty(currPerspective)).Select(currPerspective => currPerspective.Split('|')).
					Select(perspectiveDetails => new iPCTemplate { ID = int.Parse(perspectiveDetails[0]), Name = perspectiveDetails[1], IsUserTemplate = true }).ToArray();
				// Unknown ids are ignored: nothing is written back unless an entry matches.
				var renamePerspective = perspectives.FirstOrDefault(a => a.ID == id);
				if (renamePerspective != null)
				{
					renamePerspective.Name = name;
					// The list is rebuilt from all parsed entries, so renaming 7 to "Ops" in
					// "3|Mine,7|Team" gives "3|Mine,7|Ops"; empty entries are not written back.
					string uts = string.Join(",", perspectives.Select(u => u.ID + "|" + u.Name));
					UI.UserSite.TypedSession.UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.General, "UserTemplates", uts);
					// The setting is persisted at once, not only kept in the session.
					UI.UserSite.TypedSession.UsProvider.SaveUserSettings(UI.UserSite.TypedSession.UserSettings);
				}
			}
		}

		[WebMethod(true)]
		public object GetResourcesSummary()
		{
			IHostsTotals hostsSummary;
			// The date range is built from ">" plus today's short date string on the server, so
			// the host summary is limited to load tests after today.
			Filter filter = new Filter(FilterMode.LoadTests)
			{
				DateRange = DateRange.ToDateRange(">" + ServerDateTime.Now.ToShortDateString())
			};
			// The filter is set before Get, which fills hostsSummary through its out argument.
			UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().SetFilter(filter, null);
			//get summary of hosts
			UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().Get(out hostsSummary);
			
			//get summary of users
			ILimitsSummary limitSummary = UI.UserSite.TypedSession.iPCPresenter.GetDashboardPresenter().GetLimitsSummary();

			// Both summaries go back as properties named after the variables, hostsSummary and
			// limitSummary.
			return new
				{
					hostsSummary,
					limitSummary
				};
		}

		[WebMethod(true)]
		public object GetTopRuns(bool isMyOnly)
		{
			IRunsPresenter runPresenter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter();
			IList<IRun> activeRunsResult = runPresenter.GetTopActive(isMyOnly); //Don't apply any filters when getting active runs.
			IList<IRun> notActiveRunsResult = runPresenter.GetTopNotActive(isMyOnly);
			// The top reservation list is capped at 4 entries and follows the same isMyOnly switch
			// as the runs.
			IReservationsPresenter reservationsPresenter = UI.UserSite.TypedSession.iPCPresenter.GetReservationsPresenter();
			var result = new
				{
					ActiveRuns = activeRunsResult.ToArray(),
					NotActiveRuns = notActiveRunsResult.ToArray(),
					Reservation = reservationsPresenter.GetTopReservation(4, isMyOnly)
				};

			// Ids are taken from the array copy in result, so the end times set below appear in
			// the returned object.
			var reservationIds = result.ActiveRuns.Select(a => a.ReservationId).ToArray();
			//if reservation not finished we need to show link to reservation
			foreach (var res in reservationsPresenter.Get(reservationIds))
			{
				// Each reservation's end time is written onto the first active run carrying that
				// reservation id.
				result.ActiveRuns.First(a => a.ReservationId == res.Id).ReservationEndTime = res.EndTime;
			}

			return result;
		}

		[WebMethod(true)]
		public object GetDataTestList(int? selectedTestInstanceId, int? selectedRunId, int startIndex, int maximumRows, string sortExpressions)
		{
			// Selections are applied before the list is read, and only when the client sends them;
			// null leaves the current session selection as it is.
			if (selectedTestInstanceId != null)
			{
				UI.UserSite.TypedSession.iPCPresenter.GetTestSetPresenter().SetSelectedTestInstance((int)selectedTestInstanceId);
			}
			if (selectedRunId != null)
			{
				string userTemplateFilter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().SetSelectedRun((int)selectedRunId);
				// Selecting a run also stores its user template filter and saves the settings
				// right away.
				UI.UserSite.TypedSession.UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.General, USER_TEMPLATES_SETTINGS_KEY, userTemplateFilter);
				UI.UserSite.TypedSession.UsProvider.SaveUserSettings(UI.UserSite.TypedSession.UserSettings);
			}

			// Derives the page from the row offset: startIndex 40 with maximumRows 20 gives page
			// 2; maximumRows 0 gives page 0 instead of a division by zero.
			var pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;

			// Records this grid's sort expression and page index in the user's grid
			// personalization.
			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.RecentRunsTest, sortExpressions, pageIndex);

			// The whole test set is sorted in memory; only the slice picked by
			// SortExpression.GetRange is returned, while TotalRowsCount counts every row.
			List<ITestInstance> testsInstance = UI.UserSite.TypedSession.iPCPresenter.GetTestSetPresenter().Get().Sort(sortExpressions).ToList();

			// selectedTestInstanceId is read back from the session presenter, so the client gets
			// the selection as it stands after this call.
			return new
			{
				TotalRowsCount = testsInstance.Count(),
				Rows = SortExpression.GetRange(testsInstance, startIndex, maximumRows),
				selectedTestInstanceId = ((ITestSetPresenter)UI.UserSite.TypedSession.iPCPresenter).SelectedTestInstanceId
			};
		}

		[WebMethod(true)]
		public object ChangeSelectedTest(int? selectedTestId, int maximumRows, string sortExpressions, string context, ColumnFilter[] columnFilters)
		{
			// Column filters are merged into the session runs filter only when a context is given.
			IRunsPresenter runsPresenter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter();
			// save last selection...
			if (context != null)
			{
				// runsPresenter.SetFilter is handed over as the callback that applies the merged
				// filter.
				UI.UserSite.TypedSession.iPCPresenter.UpdateFilters(ItemType.LastRunsGrid, columnFilters, context, runsPresenter.SetFilter);
			}
			// update selection.
			if (selectedTestId != null)
			{
				// Passes -1 as the run id whenever a test id is given; the template filter it
				// returns is not stored here.
				runsPresenter.SetSelectedRun(-1);
			}

			// Paging here always starts at row 0, returning at most maximumRows runs.
			List<IRun> runs = runsPresenter.GetAll().Sort(sortExpressions).ToList();

			// Unlike the other grids, no grid state is recorded here.
			return new
			{
				TotalRowsCount = runs.Count(),
				Rows = SortExpression.GetRange(runs, 0, maximumRows),
			};
		}

		[WebMethod(true)]
		public object GetDataTestHistory(string selectedTestId, int startIndex, int maximumRows, string sortExpressions)
		{
			// if versioning is not enabled, no rows.
			if (!UI.UserSite.TypedSession.iPCPresenter.GetDashboardPresenter().IsVersioningEnabled())
			{
				// Same shape as a normal result, so the client can bind an empty grid.
				return new
				{
					TotalRowsCount = 0,
					Rows = new List<ITestVersion>(),
				};
			}

			// selectedTestId arrives as a string and is parsed with int.Parse, which throws on
			// null or non-numeric text.
			List<ITestVersion> runs = UI.UserSite.TypedSession.iPCPresenter.GetTestPlanPresenter().GetTestVersions(int.Parse(selectedTestId)).Sort(sortExpressions).ToList();

			return new
			{
				TotalRowsCount = runs.Count(),
				Rows = SortExpression.GetRange(runs, startIndex, maximumRows),
			};
		}

		[WebMethod(true)]
		public object GetDataLastRuns(int? selectedTestInstanceId, int? selectedRunId, int startIndex, int maximumRows, string sortExpressions, ColumnFilter[] columnFilters, string context)
		{
			IRunsPresenter runsPresenter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter();
			// Returns null to the client when the session holds no runs presenter.
			if (runsPresenter == null) return null;

			// save last selection...
			UI.UserSite.TypedSession.iPCPresenter.UpdateFilters(ItemType.LastRunsGrid, columnFilters, context, runsPresenter.SetFilter);//save it in session so we'll remember it if we refresh the page
			// The filters are written twice: to the session through UpdateFilters and to storage
			// through SaveFilters.
			UI.UserSite.TypedSession.iPCPresenter.SaveFilters(context, ItemType.LastRunsGrid, columnFilters);//save it in DB so if user logout/login we'll remember it

			Filter filter;
			// A null context or "IPC_3" selects the MyRunTests mode; any other context lists load
			// tests.
			if (context != null && context != "IPC_3")
				filter = new Filter(FilterMode.LoadTests);
			else
				filter = new Filter(FilterMode.MyRunTests);
			// The filters saved for this user and context are read back and used both for the date
			// range and as the column filters passed to SetFilter.
			Dictionary<string, string> filters = PersonalizationService.ExtractFilters(AppContext.Current.UserName, context, ItemType.LastRunsGrid, String.Empty);
			// The last-modified window comes from the saved "LastModified" filter, or two months
			// when none is saved.
			filter.DateRange = GetLastModifiedDateRange(filters);
			runsPresenter.SetFilter(filter, filters);

			// update selection.
			if (selectedTestInstanceId != null)
			{
				UI.UserSite.TypedSession.iPCPresenter.GetTestSetPresenter().SetSelectedTestInstance((int)selectedTestInstanceId);
			}

			bool offlineAnalysisResult = false;
			if (selectedRunId != null)
			{
				// The run selection's template filter is stored in user settings just as in
				// SetSelectedRun.
				string userTemplateFilter = runsPresenter.SetSelectedRun((int)selectedRunId);
				UI.UserSite.TypedSession.UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.General, USER_TEMPLATES_SETTINGS_KEY, userTemplateFilter);
				UI.UserSite.TypedSession.UsProvider.SaveUserSettings(UI.UserSite.TypedSession.UserSettings);

				// Offline analysis data is checked only for a run the presenter can find;
				// otherwise the flag stays false.
				var selectedRun = runsPresenter.Get((int)selectedRunId);
				if (selectedRun != null)
				{
				    int missionId;
				    offlineAnalysisResult = RunDashboardLauncherHelper.IsOfflineDataExist((int) selectedRunId,
				        selectedRun.ControllerName, out missionId);
				}
			}

			// Same page derivation as above, for example startIndex 0 with maximumRows 25 gives
			// page 0.
			int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;

			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.LastRunsGrid, sortExpressions, pageIndex);

			List<IRun> lastRunsResults = runsPresenter.GetAll().Sort(sortExpressions).ToList();

		    // The flags are sent as strings ("True" or "False") produced by bool.ToString.
		    var permissions = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().Permissions;
		    return new
			{
				TotalRowsCount = lastRunsResults.Count(),
				Rows = SortExpression.GetRange(lastRunsResults, startIndex, maximumRows),
				Permissions = new
				{
				    IsAllowAnalyzeResults = permissions.IsAllowAnalyzeResults.ToString(),
                    IsAllowCollateResults = permissions.IsAllowCollateResults.ToString(),
                    IsAllowDeletePCResults = permissions.IsAllowDeletePCResults.ToString(),
                    IsAllowDeleteResults = permissions.IsAllowDeleteResults.ToString(),
                    IsAllowRecalculateSLA = permissions.IsAllowRecalculateSLA.ToString(),
                    IsAllowRenameRun = permissions.IsAllowRenameRun.ToString(),
                    IsAllowUploadResults = permissions.IsAllowUploadResults.ToString()
				},
				OfflineAnalysisResult = offlineAnalysisResult
			};
		}

        /// <summary>
        /// Turns the saved column filters into the run date range; a null dictionary means today
        /// onward, and a dictionary without "LastModified" means the last two months.
        /// </summary>
        private DateRange GetLastModifiedDateRange(IDictionary<string, string> columnFilters) 
		{
			if (columnFilters == null)
				return DateRange.ToDateRange(ServerDateTime.Now.ToShortDateString(), FilterOperator.GreaterOrEqual);

            if(columnFilters.ContainsKey("LastModified"))
            {
                // The saved text is first passed through DateRange.GetKnownDateRangeFilterValue,
                // and the checks below run on its result.
                string lastModifiedFilterValue = DateRange.GetKnownDateRangeFilterValue(columnFilters["LastModified"]);
                // A value that names a DateRangeType member, such as "LastTwoMonths", is turned
                // into a range relative to the server's current time; the name match is
                // case-sensitive.
                if (Enum.IsDefined(typeof(DateRangeType), lastModifiedFilterValue))
                    return DateRange.ToDateRange((DateRangeType)Enum.Parse(typeof(DateRangeType), lastModifiedFilterValue), ServerDateTime.Now);
                // A value of the form "operator^date" is split on '^': the left part is the
                // operator and the right part the date.
                if (lastModifiedFilterValue.Contains('^'))
                {
                    FilterOperator operatorInstance;
                    // When the left part is not a FilterOperator name, the date is still used,
                    // compared with Equal.
                    if (Enum.TryParse(lastModifiedFilterValue.Split('^')[0], out operatorInstance))
                        return DateRange.ToDateRange(lastModifiedFilterValue.Split('^')[1], operatorInstance);
                    // default
                    return DateRange.ToDateRange(lastModifiedFilterValue.Split('^')[1], FilterOperator.Equal);
                }
                // Any other value is handed whole to DateRange.ToDateRange.
                return DateRange.ToDateRange(lastModifiedFilterValue);
            }
		    //default
		    return DateRange.ToDateRange(DateRangeType.LastTwoMonths, ServerDateTime.Now);
		}

		[WebMethod(true)]
		public void SaveSelectedColumns(string context, string itemType, string[] selectedColumns)
		{
			// itemType must be an ItemType member name; Enum.Parse throws on any other text.
			UI.UserSite.TypedSession.iPCPresenter.SaveSelectedColumns(context, (ItemType)Enum.Parse(typeof(ItemType), itemType), selectedColumns);
		}

		[WebMethod(true)]
		public void SetRunIdFilter(int runId)
		{
			// Filters the last-runs grid to one run id within the last two months, the same
			// DateRangeType name GetLastModifiedDateRange uses as its default.
			var filter = new ColumnFilter[] {
				new ColumnFilter{ColumnKey = "Id", SelectedValues = runId.ToString(), Operator="EqualTo" }, 
                new ColumnFilter{ColumnKey = "LastModified", SelectedValues = "LastTwoMonths", Operator="" }
			};

			IRunsPresenter runsPresenter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter();
			// Stored under the fixed context "IPC_6", in the session first and then through
			// SaveFilters.
			UI.UserSite.TypedSession.iPCPresenter.UpdateFilters(ItemType.LastRunsGrid, filter, "IPC_6", runsPresenter.SetFilter);//save it in session so we'll remember it if we refresh the page
			UI.UserSite.TypedSession.iPCPresenter.SaveFilters("IPC_6", ItemType.LastRunsGrid, filter);
		}

		#endregion

		#region Help

		[WebMethod(true)]
		public string GetHelpUrl()
		{
			// Returns whatever help address UI.HelpService provides, with no change.
			return UI.HelpService.GetHelpUrl();
		}

		#endregion

		#region CRUD related methods

		[WebMethod(true)]
		public object OpenRunDashboard(int qcRunId)
		{
			// Created up front so a failure still returns a settings object, with Success set to
			// false.
			var result = new ClientDashboardSettings();
			try
			{
				// If construction or GetResult throws, the fresh object above is returned; if the
				// cleanup after it throws, the helper's result is returned with Success set to
				// false.
				var helper = new RunDashboardLauncherHelper(qcRunId);
				result = helper.GetResult();
			    PresenterManager.FreeInactiveMainPresentersFromSession(); //we need to remove all presenter, except the newly created.
			}
			catch (Exception exception)
			{
				result.Success = false;
				// Only the exception message is logged, and the exception is not rethrown to the
				// client.
				_logger.Error(exception.Message);
			}
			return result;
		}

		[WebMethod(true)]
		public object SetSelectedRun(int id)
		{
			#region Setting user template

			// The selection and its template filter are stored even for negative ids.
			string userTemplateFilter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().SetSelectedRun(id);
			UI.UserSite.TypedSession.UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.General, USER_TEMPLATES_SETTINGS_KEY, userTemplateFilter);
            UI.UserSite.TypedSession.UsProvider.SaveUserSettings(UI.UserSite.TypedSession.UserSettings);

			#endregion

			// A negative id stops here with a null result, after the selection has been stored.
			if (id < 0)
				return null;
			var selectedRun = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().Get(id);
			// Results are read after the run selection is changed, and all of them are returned
			// without paging.
			var lastRunsResults = UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().Get().ToArray();

			string state = selectedRun.StateValueAsString;
			int timeslotId = selectedRun.TimeslotId;

		    int missionId;
		    // The out missionId is not part of the response; only the offline-data flag is.
		    bool offlineAnalysisResult = RunDashboardLauncherHelper.IsOfflineDataExist(id, selectedRun.ControllerName, out missionId);

		    return new
			{
				TotalRowsCount = lastRunsResults.Length,
				Rows = lastRunsResults,
				HTMLReportID = UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().GetHTMLReportID(),
				NVReportID = UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().GetNVReportID(),
				state = state,
				timeslotId = timeslotId,
                offlineAnalysisResult = offlineAnalysisResult
			};
		}

		[WebMethod(true)]
		public void SetSelectedResult(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().SetSelectedResult(id);
		}

		[WebMethod(true)]
		public object SetSelectedRunAndGetLog(int id, int startIndex, int maximumRows)
		{
		    #region Setting user template

            // Same selection and settings save as in SetSelectedRun.
            string userTemplateFilter = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().SetSelectedRun(id);
            UI.UserSite.TypedSession.UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.General, USER_TEMPLATES_SETTINGS_KEY, userTemplateFilter);
            UI.UserSite.TypedSession.UsProvider.SaveUserSettings(UI.UserSite.TypedSession.UserSettings);

            #endregion

			if (id < 0)
				return null;

            int totalLogs = 0;

            // The event log presenter receives startIndex plus one, so a client offset of 0 is
            // passed as 1; the total row count comes back through totalLogs.
            var logsForRun = UI.UserSite.TypedSession.iPCPresenter.GetEventLogPresenter().EventLog_GetByRelated(startIndex + 1, maximumRows, out totalLogs, EventLogType.Run).ToList();

			return new
			{
				TotalRowsCount = totalLogs,
				Rows = logsForRun,
				HTMLReportID = UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().GetHTMLReportID()
			};
		}

        [WebMethod(true)]
        public object SetSelectedTimeslotAndGetLog(int id, int startIndex, int maximumRows)
        {
            // The reservation id is stored even when it is negative, before the early return.
            UI.UserSite.TypedSession.iPCPresenter.GetReservationsPresenter().SelectedReservationId = id;

            if (id < 0)
                return null;

            int totalLogs;

            // Timeslot logs are paged the same way as run logs, with the start shifted by one.
            var logsForReservation = UI.UserSite.TypedSession.iPCPresenter.GetEventLogPresenter().EventLog_GetByRelated(startIndex + 1, maximumRows, out totalLogs, EventLogType.Timeslot).ToList();
            
            return new
            {
                TotalRowsCount = totalLogs,
                Rows = logsForReservation
            };
        }

		[WebMethod(true)]
		public object SetSelectedHostAndGetLog(int id, int startIndex, int maximumRows)
		{
			// The host is selected before the negative-id check, so even id -1 is stored.
			UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().SetSelectedHost(id);


			if (id < 0)
				return null;

            int totalLogs;

            var logsForHost = UI.UserSite.TypedSession.iPCPresenter.GetEventLogPresenter().EventLog_GetByRelated(startIndex + 1, maximumRows, out totalLogs, EventLogType.Host).ToList();

			// An empty or null description becomes "&nbsp;", the HTML non-breaking space entity,
			// so the client never gets an empty string.
			var description = UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().GetHost(id).Description;

			if (string.IsNullOrEmpty(description))
				description = "&nbsp;";

			return new
			{
				TotalRowsCount = totalLogs,
				Rows = logsForHost,
				Description = description
			};
		}

		[WebMethod(true)]
		public void DeleteResult(int resultId, string fileName)
		{
			// The file name is passed through to the results presenter together with the result
			// id.
			UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().DeleteResult(resultId, fileName);
		}

		[WebMethod(true)]
		public object GetDataRunResults(int startIndex, int maximumRows, string sortExpressions)
		{
			int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;

			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.RunResults, sortExpressions, pageIndex);

			// All results of the session's results presenter are sorted, then sliced by
			// SortExpression.GetRange.
			List<IResult> results = UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().Get().Sort(sortExpressions).ToList();
			// Gives the client the selected result id from the session.
			int selectedId = UI.UserSite.TypedSession.iPCPresenter.GetResultsPresenter().SelectedResultId;

			return new
			{
				TotalRowsCount = results.Count(),
				Rows = SortExpression.GetRange(results, startIndex, maximumRows),
				selectedId = selectedId
			};
		}

		[WebMethod(true)]
		public object GetDataEventLog(int startIndex, int maximumRows, string sortExpressions, string eventLogType)
		{
            int totalLogs;
			int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;
			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.EventLog, sortExpressions, pageIndex);
		    // eventLogType must be an EventLogType member name; Enum.Parse throws on anything
		    // else.
		    EventLogType eventLogTypeEnum = (EventLogType)Enum.Parse(typeof(EventLogType), eventLogType);
            // Here sorting and paging go to the presenter, so Rows is already one page and
            // totalLogs is its full count.
            var logsForHost = UI.UserSite.TypedSession.iPCPresenter.GetEventLogPresenter().EventLog_GetByRelated(startIndex + 1, maximumRows, sortExpressions, out totalLogs, eventLogTypeEnum).ToList();

			return new
			{
				TotalRowsCount = totalLogs,
				Rows = logsForHost
			};
		}

		[WebMethod(true)]
		public string SetSelectedHost(int id)
		{
			// The description is read before the host is selected, and an empty one is replaced by
			// "&nbsp;" as in SetSelectedHostAndGetLog.
			var description = UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().GetHost(id).Description;

			UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().SetSelectedHost(id);

			if (string.IsNullOrEmpty(description))
				description = "&nbsp;";

			return description;
		}

		[WebMethod(true)]
		public void PersistCloudHostSummaryVisible(bool visible)
		{
			// Stored as "True" or "False" from bool.ToString, under the key spelled exactly
			// "CloudHostSummaryVisable".
			UI.UserSite.TypedSession.UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.General, "CloudHostSummaryVisable", visible.ToString());
			UI.UserSite.TypedSession.UsProvider.SaveUserSettings(UI.UserSite.TypedSession.UserSettings);
		}

		[WebMethod(true)]
		public bool GetCloudHostSummaryVisibility()
		{
			// Reads the same key written by PersistCloudHostSummaryVisible.
			string visibility = UI.UserSite.TypedSession.UserSettings.GetAspectValue(Web.UI.Personalization.Aspects.General, "CloudHostSummaryVisable");

			//until the first automatic save default will be visbile
			if (string.IsNullOrEmpty(visibility))
				return true;

			// bool.Parse accepts the "True"/"False" text written above in any letter case.
			return bool.Parse(visibility);
		}

		[WebMethod(true)]
		public void SetPALReport(int id)
		{
			// Stores the selected report id on the session PAL report presenter.
			UI.UserSite.TypedSession.iPCPresenter.GetPALReportPresenter().SelectedReportId = id;
		}

		[WebMethod(true)]
		public object GetPALReport()
		{
			IPALReport pALReport = UI.UserSite.TypedSession.iPCPresenter.GetPALReportPresenter().SelectedReport;

			// With no selected report the client gets IsNode false and Id 1000.
			return (pALReport != null ? new { IsNode = pALReport.IsNode, Id = pALReport.Id } : new { IsNode = false, Id = 1000 });
		}

		[WebMethod(true)]
		public void SetPALDataSetReport(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSetId = id;
		}

		[WebMethod(true)]
		public object GetPALDataSetReport()
		{
			IPALDataSet PALReportPresenter = UI.UserSite.TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSet;

			// Same fallback as GetPALReport, for the data set tree.
			return (PALReportPresenter != null ? new { IsNode = PALReportPresenter.IsNode, Id = PALReportPresenter.Id } : new { IsNode = false, Id = 1000 });
		}

		[WebMethod(true)]
		public void SetSelectedMonitorProfiles(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetMonitorProfilesPresenter().SetSelectedMonitorProfile(id);
		}

		[WebMethod(true)]
		public void SetSelectedAnalysisTemplates(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetAnalysisTemplatesPresenter().SelectedAnalysisTemplateId = id;
		}

		[WebMethod(true)]
		public void SetSelectedTopologies(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetTopologyPresenter().SelectedTopologyId = id;
		}
		
		[WebMethod(true)]
		public object GetDataAUTHosts(int startIndex, int maximumRows, string sortExpressions)
		{
		    // The sort runs before the grid state is recorded here, the reverse order of the other
		    // grids, but both steps still happen before paging.
		    var autHosts = UI.UserSite.TypedSession.iPCPresenter.GetAUTHostsPresenter().Get().Sort(sortExpressions).ToList();
		    int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;
			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.AutHosts, sortExpressions, pageIndex);

			return new
			{
				TotalRowsCount = autHosts.Count(),
				Rows = SortExpression.GetRange(autHosts, startIndex, maximumRows)
			};
		}

		[WebMethod(true)]
		public object GetDataActiveRuns(int startIndex, int maximumRows, string sortExpressions)
		{
		    // Uses all active runs from the runs presenter, not the filtered last-runs list.
		    var activeRuns = UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().GetAllActiveRuns().Sort(sortExpressions).ToList();
		    int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;
			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.ActiveRuns, sortExpressions, pageIndex);

			return new
			{
				TotalRowsCount = activeRuns.Count(),
				Rows = SortExpression.GetRange(activeRuns, startIndex, maximumRows)
			};
		}

		[WebMethod(true)]
		public object GetDataActiveTasks(int startIndex, int maximumRows, string sortExpressions)
		{
		    // All tasks from the session tasks presenter are sorted before their type text is
		    // filled in.
		    var activeTasks = UI.UserSite.TypedSession.iPCPresenter.GetTasksPresenter().Get().Sort(sortExpressions).ToList();
		    int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;
			UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.ActiveTasks, sortExpressions, pageIndex);

			foreach (ITask task in activeTasks)
			{
				// The display type is the ActiveTasks.ascx local resource keyed by the task type;
				// with no such resource the type is split at camel-case boundaries. Every task is
				// updated, not only the returned page.
				task.TypeHtml = HttpContext.GetLocalResourceObject("~/PCWeb/ActiveTasks.ascx", task.Type) != null ? HttpContext.GetLocalResourceObject("~/PCWeb/ActiveTasks.ascx", task.Type).ToString() : Mercury.PC.Web.UI.FormatHelper.CamelCaseSplit(task.Type);
			}

			return new
			{
				TotalRowsCount = activeTasks.Count(),
				Rows = SortExpression.GetRange(activeTasks, startIndex, maximumRows)
			};
		}
		
		[WebMethod(true)]
		public object GetDataLastModified()
		{
			// No sort or paging; the whole list is returned.
			var lastChangesResult = UI.UserSite.TypedSession.iPCPresenter.GetLastModifiedPresenter().Get();

			return new
			{
				TotalRowsCount = lastChangesResult.Count,
				Rows = lastChangesResult
			};
		}

		[WebMethod(true)]
		public void SetSelectedTimeSlot(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetReservationsPresenter().SelectedReservationId = id;
		}

		#endregion


		#region Trending Methods

		/// <summary>
		/// Shared body for the trend grids: sets a load-test filter with the given column filters,
		/// selects a timeslot unless id is -1, records grid state and returns every trend report.
		/// </summary>
		private object GetDataTrendReportByFilter(int startIndex, int maximumRows, string sortExpressions, Dictionary<string, string> filters, int id)
		{
			try
			{
				var filter = new Filter(FilterMode.LoadTests);
				UI.UserSite.TypedSession.iPCPresenter.GetTrendingPresenter().SetFilter(filter, filters);
				// The statement under this if is SetSelectedTimeSlot, so any id other than -1
				// selects that reservation.
				if (id != -1)

					SetSelectedTimeSlot(id);

				// The page index is stored in grid personalization, but Rows below holds every
				// sorted report, not one page.
				int pageIndex = maximumRows > 0 ? startIndex / maximumRows : 0;

				UI.UserSite.TypedSession.UserSiteGridPersonalization.SetGridState(ItemType.TrendingGrid, sortExpressions, pageIndex);

				var trendReports = UI.UserSite.TypedSession.iPCPresenter.GetTrendingPresenter().GetTrendReports.Sort(sortExpressions).ToList();

				int totalRowCount = trendReports.Count();
				return new
				{
					TotalRowsCount = totalRowCount,
					Rows = trendReports
				};
			}
			catch (Exception ex)
			{
				// On any failure the client gets an empty grid, with the exception object in
				// ErrorMessage.
				return new { TotalRowsCount = 0, Rows = new ArrayList(), ErrorMessage = ex };
			}
		}

		[WebMethod(true)]
		public object GetFullDataTrendReport(int startIndex, int maximumRows, string sortExpressions)
		{
			var filter = new Dictionary<string, string>();
			// An empty filter dictionary and id -1 mean no column filters and no timeslot
			// selection.
			return GetDataTrendReportByFilter(startIndex, maximumRows, sortExpressions, filter, -1);
		}

		[WebMethod(true)]
		public object GetTrendFilters()
		{
			return new
			{
				Filters = UI.UserSite.TypedSession.iPCPresenter.GetDashboardPresenter().GetFilters("IPC_4", ItemType.TrendingGrid)
			};
		}

		[WebMethod(true)]
		public void SetSelectedTrendReport(int id)
		{
			UI.UserSite.TypedSession.iPCPresenter.GetTrendingPresenter().SetTrendReport(id);
		}

		/// <summary>
		/// Removes a trend report from the central trending reports collection.
		/// </summary>
		/// <param name="id"> The id to remove.</param>
		[WebMethod(true)]
		public void DeleteSelectedTrendReport(int id)
		{
			// Removal is done by the session trending presenter.
			UI.UserSite.TypedSession.iPCPresenter.GetTrendingPresenter().RemoveTrendReport(id);
		}

		/// <summary>
		/// Refresh trending ingformation
		/// </summary>
		[WebMethod(true)]
		public void RefreshTrending()
		{
			// Reloads the trending presenter's data in the session.
			UI.UserSite.TypedSession.iPCPresenter.GetTrendingPresenter().Refresh();
		}

		/// <summary>
		/// Refresh Runs information
		/// </summary>
		[WebMethod(true)]
		public void RefreshRuns()
		{
			UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter().Refresh();
		}

		/// <summary>
		/// Refresh timeslots information
		/// </summary>
		[WebMethod(true)]
		public void RefreshTimeslots()
		{
			UI.UserSite.TypedSession.iPCPresenter.GetReservationsPresenter().Refresh();
		}
		#endregion

		#region ColumnFilter Methods

		[WebMethod(true)]
		public Dictionary<string, string> GetCloseListValues(string key, string listName)
		{
			// Maps display text (key) to the value a column filter uses.
			var mergedResource = new Dictionary<string, string>();
			// if a list name is provided...
			if (!String.IsNullOrEmpty(listName))
			{
				// Uses the current UI culture's resource set; the two true arguments let it be
				// loaded if needed and fall back to parent cultures.
				System.Resources.ResourceSet resourceSet =
					IXVEVO.PC.QC.Common.QCListNames.ListNames.ResourceManager.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture, true, true);
				IDictionaryEnumerator enumerator = resourceSet.GetEnumerator();
				while (enumerator.MoveNext())
				{
					// Every resource whose key begins with listName is taken, with its text used
					// as both display text and value; two matching resources with the same text
					// would make Add throw.
					if (enumerator.Key.ToString().StartsWith(listName))
					{
						mergedResource.Add(enumerator.Value.ToString(), enumerator.Value.ToString());
					}
				}
				// When a list name is given, the key argument is ignored.
				return mergedResource;
			}
			// Any key not listed below yields an empty dictionary.
			switch (key)
			{
				case "RunStatus":
					mergedResource.Add(Strings.Blocked, Strings.Blocked);
					mergedResource.Add(Strings.Failed, Strings.Failed);
					mergedResource.Add(Strings.NA, Strings.NA);
					mergedResource.Add(Strings.NoRun, Strings.NoRun);
					mergedResource.Add(Strings.NotCompleted, Strings.NotCompleted);
					mergedResource.Add(Strings.Passed, Strings.Passed);
					break;
				case "OpenStatus":
					// Open status shows localized text but filters on the numbers "0", "1" and
					// "2".
					mergedResource.Add(Strings.Closed, "0");
					mergedResource.Add(Strings.Open, "1");
					mergedResource.Add(Strings.Future, "2");
					break;
				case "Purpose":
					mergedResource.Add("Controller", "Controller");
					mergedResource.Add("Load Generator", "Load Generator");
					mergedResource.Add("Data Processor", "Data Processor");
					mergedResource.Add("QTP", "QTP");
					break;
				case "Type":
					// Localized timeslot type names map to the ReservationTypeEnum member names.
					mergedResource.Add(Strings.TIMESLOT_TYPE_LOADTEST, ReservationTypeEnum.LoadTest.ToString());
					mergedResource.Add(Strings.TIMESLOT_TYPE_MAINTENANCE, ReservationTypeEnum.Maintenance.ToString());
					mergedResource.Add(Strings.TIMESLOT_TYPE_DATA_PROCESSING, ReservationTypeEnum.DataProcessing.ToString());
                    mergedResource.Add(Strings.TIMESLOT_TYPE_BVS, ReservationTypeEnum.BVS.ToString());
					break;
				case "Priority":
					// Priorities 1 to 9 appear as both text and value.
					mergedResource.Add("1", "1");
					mergedResource.Add("2", "2");
					mergedResource.Add("3", "3");
					mergedResource.Add("4", "4");
					mergedResource.Add("5", "5");
					mergedResource.Add("6", "6");
					mergedResource.Add("7", "7");
					mergedResource.Add("8", "8");
					mergedResource.Add("9", "9");
					break;
				case "MIPurpose":
					// Here the keys are fixed names and the values are localized strings.
					mergedResource.Add("RunningVusers", Strings.RunningVusers);
					mergedResource.Add("Diagnostics", Strings.Diagnostics);
					mergedResource.Add("Monitoring", Strings.Monitoring);
					break;
				case "Attributes":
					//QC8 Dynamic Attributes enum
					foreach (string value in UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().ProjectHostProperties)
					{
						mergedResource.Add(value, value);
					}
					break;
			}

			return mergedResource;
		}
		#endregion

		#region Performance Analysis (PAL)

		/// <summary>
		/// Passes the parent id before the node flag, in the order IsDataSetNameExist takes them.
		/// </summary>
		protected bool IsDSItemNameExist(string name, bool isNode, int nodeToPasteParentId)
		{
			return UI.UserSite.TypedSession.iPCPresenter.GetPALDataSetPresenter().IsDataSetNameExist(name, nodeToPasteParentId, isNode);
		}

		[WebMethod(true)]
		public int PalTreeCutPaste(int selectedNodeIdToCopy, int nodeToPasteParentId, string nodeType)
		{
			IPALDataSetPresenter palDataSetPresenter = UI.UserSite.TypedSession.iPCPresenter.GetPALDataSetPresenter();
			IPALDataSet dataSet = palDataSetPresenter.GetDataSet(selectedNodeIdToCopy);
			// Convert.ToBoolean accepts "true" or "false" in any letter case, returns false for
			// null, and throws FormatException for other text.
			bool isNode = Convert.ToBoolean(nodeType);
			// The move only happens when the data set's name is not already used under the target
			// parent.
			if (!IsDSItemNameExist(dataSet.Name, isNode, nodeToPasteParentId))
			{
				// The raw nodeType string is passed on, and the presenter is refreshed after the
				// update.
				palDataSetPresenter.Update(selectedNodeIdToCopy, nodeToPasteParentId, nodeType);
				palDataSetPresenter.Refresh();
			}
			else
			{
				// A name clash returns 6 and leaves the tree unchanged; a move returns 0.
				return 6;
			}
			return 0;
		}

		[WebMethod(true)]
		public int PalTreeCutPasteReport(int selectedNodeIdToCopy, int nodeToPasteParentId, bool IsNode)
		{
			IPALReportPresenter palReportPresenter = UI.UserSite.TypedSession.iPCPresenter.GetPALReportPresenter();
			// When the session has no report presenter nothing moves, but 0 is still returned.
			if (palReportPresenter != null)
			{
				palReportPresenter.Update(selectedNodeIdToCopy, nodeToPasteParentId, IsNode);
				palReportPresenter.Refresh();
			}
			return 0;
		}
		#endregion
        
        [WebMethod(true)]
        public bool IsEnableChangeColumns()
        {
            // True only when the stored "HostMasterFilterType" text is exactly "3"; a missing
            // value gives false.
            return UI.UserSite.TypedSession.UserSettings.GetAspectValue(Web.UI.Personalization.Aspects.General, "HostMasterFilterType") == "3";
            
        }

        /// <summary>
        /// Retrieves progress of all active tasks to update the dashboard task pane.
        /// </summary>
        /// <returns>List of progress objects for the relevant active tasks</returns>
        [WebMethod(true)]
        public IEnumerable<ProgressDetails> GetProgressOfActiveTasks()
	    {
	        // Tasks come from the static Default.TasksPresenter, not from the session iPCPresenter
	        // used by GetDataActiveTasks.
	        var taskList = UI.UserSite.PCWeb.Default.TasksPresenter.Get();
	        var progressList = new List<ProgressDetails>();
	        foreach (var task in taskList)
	        {
                // The run id is taken from the task's description text, with 0 when none can be
                // read.
                var runId = GetRunIdFromDescription(task.Description);
                progressList.Add(new ProgressDetails{Progress = task.Progress, RunId = runId});
	        }
            return progressList;
	    }

	    /// <summary>
	    /// Takes the text after the first colon, trims it and parses it as the run id: "Collating:
	    /// 42" gives 42, "Run: 12: done" gives 12, and text with no colon or a non-numeric part
	    /// gives 0.
	    /// </summary>
	    private int GetRunIdFromDescription(string description)
	    {
            var runId = 0;
            var taskInfo = description.Split(new[] {":"}, StringSplitOptions.None).ToArray();
	        if (taskInfo.Length > 1)
	            Int32.TryParse(taskInfo[1].Trim(), out runId);
	        return runId;
	    }

	}
}
