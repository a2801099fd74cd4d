using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.Personalization;
using DesignPresenter = IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
	/// <summary>
	/// Base of the load-test designer's pages and dialogs: the designed test (query "testID", else the opener's),
	/// the running test (query "runID"), the designer's presenter, read-only handling and entity settings.
	/// </summary>
	public partial class ManageLoadTestBase : PageBase
	{
		private DesignLoadTest _loadTestObject;

		/// <summary>The designed test's id: query "testID", else the referring page's; 0 when neither has one.</summary>
		private int TestId
		{
			get
			{
				var id = Request.QueryString["testID"];
				if (id == null && Request.UrlReferrer != null)
					id = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["testID"];
				int testId;
				int.TryParse(id, out testId);
				return testId;
			}
		}

		/// <summary>The designed test as the session's designer presenter holds it, or null when the request names no test that the server has.</summary>
		public DesignLoadTest LoadTestObject
		{
			get
			{
				if (_loadTestObject == null && DesignLoadTestManager.GetDesignLoadTest(TestId) != null)
					_loadTestObject = GetPresenter(TestId).GetDesignLoadTest();
				return _loadTestObject;
			}
		}

		/// <summary>The run of a running test (query "runID"), 0 when there is none.</summary>
		public int RunID
		{
			get
			{
				int runId;
				int.TryParse(Request["runID"], out runId);
				return runId;
			}
		}

		public RunTimeLoadTest RunTimeLoadTestObject
		{
			get { return RunTimeLoadTestManager.GetRunTimeLoadTest(RunID); }
		}

		/// <summary>The running test when "from" is "runtime", else the designed one.</summary>
		public LoadTestObjectBase GetLoadTestObject(string from)
		{
			return string.Equals(from, "runtime", StringComparison.OrdinalIgnoreCase) ? (LoadTestObjectBase)RunTimeLoadTestObject : LoadTestObject;
		}

		protected LTRunTimeData.SchedulerState GetSchedulerState(int runId)
		{
			return RunTimeLoadTestManager.GetRunTimeLoadTest(runId).SchedulerState;
		}

		/// <summary>The designer's presenter of the designed test.</summary>
		public DesignPresenter Presenter
		{
			get { return LoadTestObject == null ? null : GetPresenter(LoadTestObject.LoadTestID); }
		}

		/// <summary>The session's presenter of the test, made when the session has none.</summary>
		public DesignPresenter GetPresenter(int testId)
		{
			DesignPresenter presenter;
			if (!TypedSession.DLTPresenters.TryGetValue(testId, out presenter))
				TypedSession.DLTPresenters[testId] = presenter = new DesignPresenter(DesignLoadTestManager.GetDesignLoadTest(testId));
			return presenter;
		}

		public void RemovePresenter(int testId)
		{
			TypedSession.DLTPresenters.Remove(testId);
		}

		#region Read-only designs

		/// <summary>The controls that a read-only design disables (none unless the page names them).</summary>
		protected virtual IEnumerable<Control> ControlsToDisable
		{
			get { return Enumerable.Empty<Control>(); }
		}

		/// <summary>Every control of the page.</summary>
		protected IEnumerable<Control> AllControls
		{
			get { return Descendants(this); }
		}

		/// <summary>A control that a read-only design leaves enabled.</summary>
		protected virtual bool ExcludeFromDisable(Control control)
		{
			return false;
		}

		/// <summary>True when the design is opened read only (query "readOnly=1") or may not be changed.</summary>
		protected internal bool UIShouldBeDisabled()
		{
			return Request.QueryString["readOnly"] == "1" || (LoadTestObject != null && (LoadTestObject.IsReadOnly || VcHelper.IsVersioned(LoadTestObject.LT) && !VcHelper.IsCheckedOut(LoadTestObject.LT)));
		}

		/// <summary>Disables the control and the controls in it.</summary>
		protected void DisableControls(Control control)
		{
			foreach (var c in new[] { control }.Concat(Descendants(control)).Where(c => !ExcludeFromDisable(c)))
			{
				if (c is WebControl)
					((WebControl)c).Enabled = false;
				else if (c is HtmlControl)
					((HtmlControl)c).Disabled = true;
			}
		}

		internal static IEnumerable<Control> Descendants(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (var grandChild in Descendants(child))
					yield return grandChild;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (UIShouldBeDisabled())
				foreach (var control in ControlsToDisable.ToList())
					DisableControls(control);
		}

		#endregion

		#region Entity settings

		/// <summary>True when the page keeps its settings for the user rather than for the test.</summary>
		public virtual bool IsGlobalPersonaliztion
		{
			get { return false; }
		}

		/// <summary>The entity whose settings the page keeps: the designed test.</summary>
		public virtual int EntityID
		{
			get { return LoadTestObject == null ? -1 : LoadTestObject.LoadTestID; }
		}

		/// <summary>True when the page's aspect is one of the user's general settings rather than the entity's.</summary>
		protected virtual bool IsGlobalAspect
		{
			get { return false; }
		}

		public UserPersonalization EntitySettings
		{
			get { return TypedSession.GetEntitySettings(IsGlobalPersonaliztion ? -1 : EntityID); }
		}

		#endregion
	}

	/// <summary>A designer page that loads its aspect of the settings before its events and saves it once its controls have run.</summary>
	public abstract class ManageLoadTestPersistBase : ManageLoadTestBase
	{
		protected abstract Aspects PageAspect { get; }

		/// <summary>The user's general settings.</summary>
		public UserPersonalization UserSettings
		{
			get { return TypedSession.UserSettings; }
		}

		private UserPersonalization AspectSettings
		{
			get { return IsGlobalAspect ? UserSettings : EntitySettings; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			TypedSession.UsProvider.LoadUserSettings(AspectSettings, PageAspect);
		}

		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			TypedSession.UsProvider.SaveUserSettings(AspectSettings);
		}
	}

	/// <summary>A control of a designer page: the page's designed and running test and presenter, and its read-only handling.</summary>
	public partial class ManageLoadTestUserControlBase : UserControlBase
	{
		private ManageLoadTestBase ManagePage
		{
			get { return Page as ManageLoadTestBase; }
		}

		protected DesignLoadTest LoadTestObject
		{
			get { return ManagePage == null ? null : ManagePage.LoadTestObject; }
		}

		protected RunTimeLoadTest RunTimeLoadTestObject
		{
			get { return ManagePage == null ? null : ManagePage.RunTimeLoadTestObject; }
		}

		protected DesignPresenter DLTPresenter
		{
			get { return ManagePage == null ? null : ManagePage.Presenter; }
		}

		/// <summary>The controls that a read-only design disables.</summary>
		protected virtual IEnumerable<Control> ControlsToDisable
		{
			get { return Enumerable.Empty<Control>(); }
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (ManagePage != null && ManagePage.UIShouldBeDisabled())
				foreach (var control in ControlsToDisable.ToList())
					foreach (var c in new[] { control }.Concat(ManageLoadTestBase.Descendants(control)).OfType<WebControl>())
						c.Enabled = false;
		}
	}
}
