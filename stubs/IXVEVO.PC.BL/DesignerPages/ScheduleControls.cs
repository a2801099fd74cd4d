// Stand-in for the scheduler library's page controls: the schedule-mode panel (run mode, by test or by group, simple or real-world, the schedule's name) and the schedule information panel. They render plain HTML and apply the posted choices to the schedule they are given.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SchedulerUI.Events;
using SchedulerUI.SchedulerDataModel;

namespace SchedulerUI.SchedulerDataModel
{
	public partial class BaseScheduler
	{
		internal void SetSchedulerName(string name)
		{
			BaseSchedulerName = name;
		}
	}
}

namespace SchedulerUI
{
	/// <summary>
	/// The schedule-mode panel. Posts "UniqueID$runMode" (a DurationMode), "UniqueID$schedulerType" (Global or Group),
	/// "UniqueID$schedulerMode" (SimpleScheduler or RealScenario) and "UniqueID$schedulerName"; a changed choice is
	/// applied to the schedule and raises its event (a new name raises OnSaveSchedulerName).
	/// </summary>
	public class ScheduleModeControl : WebControl, IPostBackDataHandler
	{
		private LTSchedulerData _data;
		private NameValueCollection _posted;

		public ScheduleModeControl()
			: base(HtmlTextWriterTag.Div)
		{
		}

		public event EventHandler<RunModeEventArgs> RunModeChanged;
		public event EventHandler<GroupSchedulerEventArgs> GroupSchedulerSelected;
		public event EventHandler<SchedulerModeEventArgs> OnActiveManualSchedulerModeChanged;
		public event EventHandler<ManualSchedulerSelectedEventArgs> OnManualSchedulerSelected;
		public event EventHandler<SaveSchedulerNameEventArgs> OnSaveSchedulerName;

		private string Title
		{
			get { return ViewState["Title"] as string ?? ""; }
			set { ViewState["Title"] = value; }
		}

		public void SetSchedulerDataModel(LTSchedulerData schedulerDataModel)
		{
			_data = schedulerDataModel;
			UpdateSchedulerTitles();
		}

		/// <summary>The title shows the schedule in force: its name and whose it is.</summary>
		public void UpdateSchedulerTitles()
		{
			var scheduler = _data == null ? null : _data.ActiveBaseScheduler;
			Title = scheduler == null ? "" : scheduler.BaseSchedulerName + (_data.ActiveManualSchedulerType == ManualSchedulerType.Group ? " (by group)" : " (by test)");
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Page.RegisterRequiresPostBack(this);
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			_posted = postCollection;
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
			if (_data == null || _posted == null)
				return;
			var scheduler = _data.ActiveBaseScheduler;
			ManualSchedulerType type;
			if (Enum.TryParse(_posted[UniqueID + "$schedulerType"], out type) && type != _data.ActiveManualSchedulerType && type != ManualSchedulerType.Goals)
			{
				_data.SetManualSchedulerType(type);
				if (GroupSchedulerSelected != null)
					GroupSchedulerSelected(this, new GroupSchedulerEventArgs(type));
				scheduler = _data.ActiveBaseScheduler;
			}
			SchedulerMode mode;
			if (Enum.TryParse(_posted[UniqueID + "$schedulerMode"], out mode) && mode != _data.SchedulerMode && mode != SchedulerMode.Goals)
			{
				_data.SetSchedulerMode(mode);
				if (OnActiveManualSchedulerModeChanged != null)
					OnActiveManualSchedulerModeChanged(this, new SchedulerModeEventArgs(mode));
			}
			DurationMode duration;
			if (scheduler != null && Enum.TryParse(_posted[UniqueID + "$runMode"], out duration) && duration != scheduler.SchedulerRunMode.DurationMode)
			{
				scheduler.SchedulerRunMode.DurationMode = duration;
				_data.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_data));
				if (RunModeChanged != null)
					RunModeChanged(this, new RunModeEventArgs(scheduler.SchedulerRunMode));
			}
			var name = (_posted[UniqueID + "$schedulerName"] ?? "").Trim();
			if (scheduler != null && name.Length > 0 && name != scheduler.BaseSchedulerName)
			{
				scheduler.SetSchedulerName(name);
				if (OnSaveSchedulerName != null)
					OnSaveSchedulerName(this, new SaveSchedulerNameEventArgs());
			}
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			var scheduler = _data == null ? null : _data.ActiveBaseScheduler;
			writer.Write("<span class=\"ScheduleTitle\">{0}</span>", HttpUtility.HtmlEncode(Title));
			RenderSelect(writer, "schedulerType", new[] { ManualSchedulerType.Global.ToString(), ManualSchedulerType.Group.ToString() }, _data == null ? "" : _data.ActiveManualSchedulerType.ToString());
			RenderSelect(writer, "schedulerMode", new[] { SchedulerMode.SimpleScheduler.ToString(), SchedulerMode.RealScenario.ToString() }, _data == null ? "" : _data.SchedulerMode.ToString());
			RenderSelect(writer, "runMode", Enum.GetNames(typeof(DurationMode)), scheduler == null ? "" : scheduler.SchedulerRunMode.DurationMode.ToString());
			writer.Write("<input type=\"text\" name=\"{0}$schedulerName\" value=\"{1}\" />", UniqueID, HttpUtility.HtmlAttributeEncode(scheduler == null ? "" : scheduler.BaseSchedulerName));
		}

		private void RenderSelect(HtmlTextWriter writer, string name, string[] values, string selected)
		{
			writer.Write("<select name=\"{0}${1}\">", UniqueID, name);
			foreach (var value in values)
				writer.Write("<option value=\"{0}\"{1}>{0}</option>", value, value == selected ? " selected=\"selected\"" : "");
			writer.Write("</select>");
		}
	}

	/// <summary>The schedule information panel: the schedule in force (by test or by group, simple or real-world) and the test's groups.</summary>
	public class SchedulerInfo : WebControl, ISchedulerInfoControl
	{
		private LTSchedulerData _data;
		private bool _listGroups;

		public SchedulerInfo()
			: base(HtmlTextWriterTag.Div)
		{
		}

		public event EventHandler<GroupSchedulerEventArgs> GroupSchedulerSelected;
		public event EventHandler<SchedulerModeEventArgs> ActiveManualSchedulerModeChanged;
		public event EventHandler<WaitForAllGroupsToInitEventArgs> OnInitGroupsChanged;
		public event EventHandler OnUpdateStartMode;

		public void SetSchedulerDataModel(LTSchedulerData schedulerDataModel)
		{
			_data = schedulerDataModel;
		}

		/// <summary>Lists the test's groups with their Vusers.</summary>
		public void FillGroupList()
		{
			_listGroups = true;
		}

		/// <summary>The panel shows the schedule's mode as it is when the page renders.</summary>
		public void UpdateSchedulerMode()
		{
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (_data == null)
				return;
			writer.Write("<span class=\"SchedulerType\">{0}</span> <span class=\"SchedulerMode\">{1}</span>",
				_data.ActiveManualSchedulerType == ManualSchedulerType.Group ? "Schedule by group" : _data.ActiveManualSchedulerType == ManualSchedulerType.Goals ? "Goal-oriented schedule" : "Schedule by test",
				_data.SchedulerMode == SchedulerMode.RealScenario ? "Real-world schedule" : _data.SchedulerMode == SchedulerMode.Goals ? "Goal" : "Basic schedule");
			if (_listGroups)
				writer.Write("<ul class=\"SchedulerGroups\">{0}</ul>", string.Concat(_data.Groups.Select(g => string.Format("<li>{0} ({1})</li>", HttpUtility.HtmlEncode(g.GroupName), g.VusersQuantity))));
		}
	}
}

namespace IXVEVO.PC.Web.LoadTest
{
	public partial class DesignScheduler
	{
		/// <summary>The schedules under the scheduler library's name (PCSchedulerDataModel).</summary>
		public LTSchedulerData LTSchedulerData
		{
			get { return PCSchedulerDataModel; }
		}
	}
}
