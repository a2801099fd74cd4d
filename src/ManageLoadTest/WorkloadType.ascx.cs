/*
 * Lets the user choose how a load test's workload is scheduled: simple or real scenario, by load
 * test or by group, or goal-oriented. The by-load-test choices also take a by-number or
 * by-percentage Vuser mode. The choice is held in the hidden fields hidSchedulerType and
 * hidPercentageMode. The first load may apply defaults, then copies the load test's scheduler mode
 * and type into those fields, the images and the radio buttons. OK reads the posted fields and
 * pushes percentage mode, manual scheduler type, and either the run mode or a goal scheduler into
 * the load test. It then fires OnWorkloadChanged, redraws from the model and informs the
 * presenter. The hosting page must implement ISchedulerHolder.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation;
using SchedulerUI.SchedulerDataModel;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.LT.Design.Presentation.Workload;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Api;
using IXVEVO.PC.LTOM.DataModel.Presentation.Entities.Workload;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LT.Design.Presentation.Scheduler;
using IXVEVO.PC.API.Model.REST_Entities.Request;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
	public class WorkloadType : ManageLoadTestUserControlBase
	{
		private static ILTLogger _logger = LTLogger.GetLogger(typeof(WorkloadType));

		IWorkloadPresenter _presenter;

		protected ImageButton imgBtnSimpleByLT;
		protected Label Label1;
		protected Panel simpleVuserMode;
		protected HtmlInputRadioButton chkSimpleByLTByNumber;
		protected HtmlInputRadioButton chkSimpleByLTByPrecentage;
		protected ImageButton imgBtnSimpleByGroup;
		protected Label Label2;
		protected ImageButton imgBtnComplexByLT;
		protected Label Label3;
		protected Panel complexVuserMode;
		protected HtmlInputRadioButton chkComplexByLTByNumber;
		protected HtmlInputRadioButton chkComplexByLTByPrecentage;
		protected ImageButton imgBtnComplexByGroup;
		protected Label Label4;
		protected HelpButton HelpButton1;
		protected Button btnOk;
		protected Button btnCancel;
		protected HiddenField hidPercentageMode;
		protected HiddenField hidSchedulerType;
		protected HiddenField hidTmpSchedulerType;

		/// <summary>
		/// Created on first access and reused for the rest of this control instance.
		/// </summary>
		internal IWorkloadPresenter Presenter
		{
			get
			{
				if (_presenter == null)
					_presenter = DLTPresenter.GetWorkloadPresenter();
				return _presenter;
			}
		}

		public event EventHandler<EventArgs> OnWorkloadChanged;

		/// <summary>
		/// Gets the workload.
		/// </summary>
		/// <value>
		/// The workload.
		/// </value>
		public WorkloadTypes Workload
		{
			// Parses hidSchedulerType without regard to case. An empty or unrecognised value makes
			// Enum.Parse throw ArgumentException.
			get
			{
				try
				{
					return (WorkloadTypes)Enum.Parse(typeof(WorkloadTypes), hidSchedulerType.Value, true);
				}
				catch (Exception)
				{
					throw;
				}
			}
		}


		protected void Page_Load(object sender, EventArgs e)
		{
			PageHeaderManager.RegisterJavascriptInclude(this.Page, "WorkloadType.ascx.js", this.ResolveUrl("~/ManageLoadTest/WorkloadType.ascx.js"));
			if (!IsPostBack)
			{
				// Defaults are applied for a new load test that has no groups yet, or whenever the
				// scheduler is in Goals mode.
				if ((!LoadTestObject.IsExisting && LoadTestObject.LT.Groups.Count == 0) ||
					LoadTestObject.Scheduler.SchedulersMode == SchedulerMode.Goals)
				{
					InitDefaultValuesForNewLoadTest();
				}

				UpdateWorkloadTypeUIAccordingToLoadTestObject();
			}
		}

		/// <summary>
		/// Switches the active manual scheduler mode to simple. Percentage mode is turned on only
		/// for a goal-oriented scenario and off otherwise.
		/// </summary>
		private void InitDefaultValuesForNewLoadTest()
		{
			((ISchedulerHolder)this.Page).SchedulerInfoObj.RaiseActiveManualSchedulerModeChangedEvent(SchedulerMode.SimpleScheduler);

			if (LoadTestObject.IsGoalOrientedScenario)
			{
				LoadTestObject.LT.IsPercentageMode = true;
				return;
			}
			LoadTestObject.LT.IsPercentageMode = false;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// PreRender runs after the OK handler, so the hidden percentage flag sent to the
			// client includes any change made during the postback.
			UpdateTotalPercentageAccordingToLoadTestObject();
		}

		protected void btnOk_Click(object sender, EventArgs e)
		{
			// These calls must run before the redraw below, because they read posted hidden fields
			// that UpdateWorkloadTypeUIAccordingToLoadTestObject overwrites.
			UpdateByPercentageOrByNumberMode();
			UpdateManualSchedulerType();

			// Goals writes a goal scheduler instead of changing the run mode.
			if (this.Workload != WorkloadTypes.Goals)
			{
				UpdateRunModeType();
			}
			else
			{
                try
                {
					SetGoalScheduler();
				}
				catch (Exception ex)
                {
					throw ex;
                }
			}

            EventsHelper.Fire<EventArgs>(OnWorkloadChanged, this, EventArgs.Empty);

			// After this redraw hidSchedulerType reflects the model, so the Workload passed to the
			// presenter is the one the load test now holds. If the model matches none of the five
			// cases, the posted value stays.
			UpdateWorkloadTypeUIAccordingToLoadTestObject();
			Presenter.UpdateWorkloadType(Workload, GetVuserModeAccordingToUserSelection());

            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "workloadTypeDefined();", true);
        }

		/// <summary>
		/// Maps the scheduler mode and active manual type to one of five UI states. Any other pair,
		/// such as RealScenario with Goals, gets only the reset and leaves hidSchedulerType with
		/// its previous value.
		/// </summary>
		private void UpdateWorkloadTypeUIAccordingToLoadTestObject()
		{
			SchedulerMode mode = LoadTestObject.Scheduler.SchedulersMode;
			ManualSchedulerType manualSchedulerType = LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveManualSchedulerType;

			ResetPageUI();
			if (mode == SchedulerMode.SimpleScheduler &&
			   manualSchedulerType == ManualSchedulerType.ScenarioSchedulerByLoadTest)
			{
				InitSimpleByLTUI();
			}
			else if (mode == SchedulerMode.SimpleScheduler &&
				manualSchedulerType == ManualSchedulerType.Goals)
			{
				InitGoalUI();
			}
			else if (mode == SchedulerMode.SimpleScheduler &&
				manualSchedulerType == ManualSchedulerType.ScenarioSchedulerByGroup)
			{
				InitSimpleByGroupUI();
			}
			else if (mode == SchedulerMode.RealScenario &&
				manualSchedulerType == ManualSchedulerType.ScenarioSchedulerByLoadTest)
			{
				InitComplexByLTUI();
			}
			else if (mode == SchedulerMode.RealScenario &&
				manualSchedulerType == ManualSchedulerType.ScenarioSchedulerByGroup)
			{
				InitComplexByGroupUI();
			}
		}

		/// <summary>
		/// Returns every option to its unselected look, with both Vuser-mode panels and all four
		/// radios disabled and unchecked. The Init methods then re-enable only what the chosen type
		/// needs.
		/// </summary>
		private void ResetPageUI()
		{
			imgBtnSimpleByLT.ImageUrl = ImageList.GetImagePath(UIConstants.Images.SimpleWorkloadByLT);
			imgBtnSimpleByGroup.ImageUrl = ImageList.GetImagePath(UIConstants.Images.SimpleWorkloadByGroup);
			imgBtnComplexByLT.ImageUrl = ImageList.GetImagePath(UIConstants.Images.RealWorkloadByLT);
			imgBtnComplexByGroup.ImageUrl = ImageList.GetImagePath(UIConstants.Images.RealWorkloadByGroup);

			imgBtnSimpleByLT.CssClass = "";
			imgBtnSimpleByGroup.CssClass = "";
			imgBtnComplexByLT.CssClass = "";
			imgBtnComplexByGroup.CssClass = "";

			simpleVuserMode.Attributes["disabled"] = "disabled";
			complexVuserMode.Attributes["disabled"] = "disabled";

			chkSimpleByLTByNumber.Disabled = true;
			chkSimpleByLTByPrecentage.Disabled = true;
			chkComplexByLTByNumber.Disabled = true;
			chkComplexByLTByPrecentage.Disabled = true;

			chkComplexByLTByPrecentage.Checked = false;
			chkComplexByLTByNumber.Checked = false;
			chkSimpleByLTByPrecentage.Checked = false;
			chkSimpleByLTByNumber.Checked = false;
		}

		private void InitSimpleByLTUI()
		{
			imgBtnSimpleByLT.CssClass = "workLoadImgSel";
			hidSchedulerType.Value = WorkloadTypes.SimpleByLT.ToString();
			simpleVuserMode.Attributes.Remove("disabled");
			chkSimpleByLTByNumber.Disabled = false;
			chkSimpleByLTByPrecentage.Disabled = false;
			// Exactly one of the two radios ends up checked, following the load test's percentage
			// flag.
			chkSimpleByLTByNumber.Checked = (LoadTestObject.LT.IsPercentageMode == false);
			chkSimpleByLTByPrecentage.Checked = (LoadTestObject.LT.IsPercentageMode);
		}

		private void InitSimpleByGroupUI()
		{
			imgBtnSimpleByGroup.CssClass = "workLoadImgSel";
			hidSchedulerType.Value = WorkloadTypes.SimpleByGroup.ToString();
		}

		private void InitComplexByLTUI()
		{
			imgBtnComplexByLT.CssClass = "workLoadImgSel";
			hidSchedulerType.Value = WorkloadTypes.ComplexByLT.ToString();
			complexVuserMode.Attributes.Remove("disabled");
			chkComplexByLTByNumber.Disabled = false;
			chkComplexByLTByPrecentage.Disabled = false;
			chkComplexByLTByPrecentage.Checked = LoadTestObject.LT.IsPercentageMode;
			chkComplexByLTByNumber.Checked = (LoadTestObject.LT.IsPercentageMode == false);
		}

		private void InitComplexByGroupUI()
		{
			imgBtnComplexByGroup.CssClass = "workLoadImgSel";
			hidSchedulerType.Value = WorkloadTypes.ComplexByGroup.ToString();
		}
		
		/// <summary>
		/// Goals has no image or radio to highlight, so only the hidden type is set.
		/// </summary>
		private void InitGoalUI()
		{			
			hidSchedulerType.Value = WorkloadTypes.Goals.ToString();
		}

		private void UpdateTotalPercentageAccordingToLoadTestObject()
		{
			bool showPRC = LoadTestObject.LT.IsPercentageMode;
			hidPercentageMode.Value = showPRC ? "1" : "0";

		}

		/// <summary>
		/// Reads the value posted in hidPercentageMode, not the model's flag. "1" means percentage
		/// and anything else means numeric.
		/// </summary>
		bool IsPercentageMode
		{
			get
			{
				return hidPercentageMode.Value == "1";
			}
		}
		/// <summary>
		/// Raises the group-scheduler-selected event and clears the page's grid error message only
		/// when the chosen manual type differs from the active one.
		/// </summary>
		private void UpdateManualSchedulerType()
		{
			var exsitingSchedulerType = LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveManualSchedulerType;
			var uiSChedulerType = GetManualSchedulerTypeAccordingToUserSelection();
			if (exsitingSchedulerType == uiSChedulerType)
				return;

			((ISchedulerHolder)this.Page).SchedulerInfoObj.RaiseGroupSchedulerSelectedEvent(uiSChedulerType);
			((ISchedulerHolder)this.Page).ClearGridErrorMessage();
		}

		/// <summary>
		/// With no active base scheduler, the current mode counts as Goals. The UI yields only
		/// SimpleScheduler or RealScenario, so the change event is then always raised. Example: no
		/// base scheduler and ComplexByGroup chosen compares Goals with RealScenario, so the event
		/// fires.
		/// </summary>
		private void UpdateRunModeType()
		{
			SchedulerMode schedulerModeInLT = SchedulerMode.Goals;
			if (LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler != null)
			{
				schedulerModeInLT = LoadTestObject.Scheduler.PCSchedulerDataModel.ActiveBaseScheduler.SchedulerRunMode.SchedulerMode;
			}

			SchedulerMode uiSChedulerMode = GetSchedulerModeAccordingToUserSelection();

			if (schedulerModeInLT == uiSChedulerMode)
				return;

			((ISchedulerHolder)this.Page).SchedulerInfoObj.RaiseActiveManualSchedulerModeChangedEvent(uiSChedulerMode);
			((ISchedulerHolder)this.Page).ClearGridErrorMessage();
		}

		private void SetGoalScheduler()
		{
			// The scenario type is set to None before a goal scheduler with a responsiveness goal
			// is written into the load test.
			LoadTestObject.LT.ScenarioType = IXVEVO.PC.LTOM.Model.Enums.LRScenarioTypes.None;
			GOSSchedulerXMLGeneration.SetGOSScheduler(new GoalScheduler(GoalTypeEnum.Responsiveness), LoadTestObject, true);
		}

		/// <summary>
		/// Returns at once if the mode is unchanged. Otherwise it stores the new flag, switches the
		/// groups' scheduler between by-number and by-percentage, and recomputes the groups' values
		/// in the new mode from their current ones.
		/// </summary>
		private void UpdateByPercentageOrByNumberMode()
		{
			bool isPercentageMode = GetVuserModeAccordingToUserSelection() ==
				VUserModes.Percentage;

			if (isPercentageMode == LoadTestObject.LT.IsPercentageMode)
				return;

			LoadTestObject.LT.IsPercentageMode = isPercentageMode;

			LoadTestObject.GroupsData.SetSchedulerByNumberOrByPercentage(isPercentageMode);

			if (isPercentageMode)
				LoadTestObject.GroupsData.UpdateRatioOfVUsersPercentageByVUsersNumberRatio();
			else
				LoadTestObject.GroupsData.UpdateRatioOfVusersCountInGroups();
		}

		/// <summary>
		/// SimpleByLT and ComplexByLT map to by-load-test and Goals maps to Goals. Every other
		/// value, empty included, maps to by-group.
		/// </summary>
		private ManualSchedulerType GetManualSchedulerTypeAccordingToUserSelection()
		{
			ManualSchedulerType manualSchedulerType;

			if (hidSchedulerType.Value == WorkloadTypes.SimpleByLT.ToString() ||
				hidSchedulerType.Value == WorkloadTypes.ComplexByLT.ToString())
			{
				manualSchedulerType = ManualSchedulerType.ScenarioSchedulerByLoadTest;
			}
			else if (hidSchedulerType.Value == WorkloadTypes.Goals.ToString())
            {
				manualSchedulerType = ManualSchedulerType.Goals;
			}
            else
            {
				manualSchedulerType = ManualSchedulerType.ScenarioSchedulerByGroup;
			}

			return manualSchedulerType;
		}


		/// <summary>
		/// Only the two complex types mean a real scenario. Goals and both simple types give
		/// SimpleScheduler.
		/// </summary>
		private SchedulerMode GetSchedulerModeAccordingToUserSelection()
		{
			if (hidSchedulerType.Value == WorkloadTypes.ComplexByLT.ToString() ||
				hidSchedulerType.Value == WorkloadTypes.ComplexByGroup.ToString())
			{
				return SchedulerMode.RealScenario;
			}

			return SchedulerMode.SimpleScheduler;
		}

		/// <summary>
		/// Percentage applies only to SimpleByLT, ComplexByLT and Goals when hidPercentageMode is
		/// "1". The by-group types are always numeric, so SimpleByGroup with "1" still returns
		/// Numeric.
		/// </summary>
		private VUserModes GetVuserModeAccordingToUserSelection()
		{
			VUserModes mode = VUserModes.Numeric;

			if (hidSchedulerType.Value == WorkloadTypes.SimpleByLT.ToString())
			{
				if (IsPercentageMode)
				{
					mode = VUserModes.Percentage;
				} 
			}
			else if (hidSchedulerType.Value == WorkloadTypes.ComplexByLT.ToString())
			{
				if (IsPercentageMode)
				{
					mode = VUserModes.Percentage;
				} 
			}
            else if (hidSchedulerType.Value == WorkloadTypes.Goals.ToString())
            {
                if (IsPercentageMode)
                {
                    mode = VUserModes.Percentage;
                }
            }

            return mode;
		}
	}
}
