/*
 * Implements the ISchedulerInfoControl interface without rendering anything. The fill, mode and
 * selection members accept their input and discard it, and only the scheduler data model is kept.
 * Callers drive the object through the Raise methods. Each one logs entry, fires one interface
 * event with the matching event args, and logs exit.
 */
using IXVEVO.PC.LTOM.Model.Interfaces;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.UI.UserSite.Base;
using System;
using System.Collections;
using System.Web.UI.HtmlControls;
using SchedulerUI;
using SchedulerUI.SchedulerDataModel;
using System.Collections.Generic;
using SchedulerUI.Events;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
	public class SchedulerInfoObject : ISchedulerInfoControl
	{
		/// <summary>
		/// One static logger is shared by all instances and records Entry and Exit around every
		/// Raise method.
		/// </summary>
		private static ILTLogger _logger = LTLogger.GetLogger(typeof(SchedulerInfoObject));
		private LTSchedulerData m_schedulerDataModel;

		/// <summary>
		/// Like the interface events below, it starts with an empty delegate, so
		/// RaiseOnUpdateStartModeEvent can invoke it even when nothing has subscribed.
		/// </summary>
		public event EventHandler OnUpdateStartMode = delegate { };

		/// <summary>
		/// Both the list and the selected id are ignored, so nothing is filled or selected.
		/// </summary>
		public void FillSchedulers(ICollection schedulersList, int nSelectedSchedulerID)
		{
		}
		/// <summary>
		/// Set schedule data
		/// </summary>
		public void SetSchedulerDataModel(SchedulerUI.SchedulerDataModel.LTSchedulerData schedulerDataModel)
		{
			// The reference is stored as given with no null check, and each call replaces the
			// previous model.
			this.m_schedulerDataModel = schedulerDataModel;
		}

		public void SetSchedulerType(SchedulerUI.SchedulerDataModel.ManualSchedulerType schedType, bool bEnableByGroup)
        {
        }

		public void SetSelectedScheduler(int activeSchedulerID)
		{
		}

		/// <summary>
		/// These setter-only properties throw the assigned value away, and since they have no
		/// getter, the value cannot be read back.
		/// </summary>
		public bool GroupsEnabled { set { } }

		public bool InitGroupsMode { set { } }

		public bool RunSilence
		{
			set { }
		}

		public SchedulerUI.SchedulerDataModel.RunMode SchedulerRunMode
		{
			set { }
		}

		public void ReadOnlyMode( )
		{
		}

		public void RegularMode()
		{
		}

		public void RaiseActiveManualSchedulerModeChangedEvent(SchedulerMode schedulerMode)
		{
			_logger.Entry("RaiseActiveManualSchedulerModeChangedEvent");
			// Handlers run synchronously before Exit is logged, so an exception thrown by a
			// handler propagates to the caller and the Exit entry is never written.
			ActiveManualSchedulerModeChanged(this, new SchedulerModeEventArgs(schedulerMode));
			_logger.Exit("RaiseActiveManualSchedulerModeChangedEvent");
		}

		public void RaiseRunModeChangedEvent(SchedulerUI.SchedulerDataModel.RunMode runMode)
		{
			_logger.Entry("RaiseRunModeChangedEvent");
			RunModeChanged(this, new RunModeEventArgs(runMode));
			_logger.Exit("RaiseRunModeChangedEvent");
		}

		public void RaiseGroupSchedulerSelectedEvent(ManualSchedulerType manualSchedulerType)
		{
			_logger.Entry("RaiseGroupSchedulerSelectedEvent");
			GroupSchedulerSelected(this, new GroupSchedulerEventArgs(manualSchedulerType));
			_logger.Exit("RaiseGroupSchedulerSelectedEvent");
		}

		public void RaiseOnUpdateStartModeEvent()
		{
			_logger.Entry("RaiseOnUpdateStartModeEvent");
			OnUpdateStartMode(this, new EventArgs());
			_logger.Exit("RaiseOnUpdateStartModeEvent");
		}

		public void RaiseOnInitGroupsChanged(bool isWaitForAllGroupsToInit)
		{
			_logger.Entry("RaiseOnInitGroupsChanged");
			OnInitGroupsChanged(this, new WaitForAllGroupsToInitEventArgs(isWaitForAllGroupsToInit));
			_logger.Exit("RaiseOnInitGroupsChanged");
		}

		#region ISchedulerInfoControl Members

		/// <summary>
		/// Every event starts with an empty delegate and so is never null, which is why the Raise
		/// methods invoke events without checking for subscribers.
		/// </summary>
		public event EventHandler<RunModeEventArgs> RunModeChanged = delegate { };
		public event EventHandler<GroupSchedulerEventArgs> GroupSchedulerSelected = delegate { };
		public event EventHandler<SchedulerModeEventArgs> ActiveManualSchedulerModeChanged = delegate { };
		public event EventHandler DeleteManualScheduler = delegate { };
		public event EventHandler<ManualSchedulerSelectedEventArgs> ManualSchedulerSelected = delegate { };
		public event EventHandler NewManualScheduler = delegate { };
		public event EventHandler<RunModeEventArgs> OnClassic = delegate { };
		public event EventHandler<WaitForAllGroupsToInitEventArgs> OnInitGroupsChanged = delegate { };
		public event EventHandler<SaveSchedulerNameEventArgs> SaveSchedulerName = delegate { };

		#endregion
	}
}
