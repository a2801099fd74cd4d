using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.QC.Common.ReasonsManagement;
using IXVEVO.PC.Web.Model.ViewModel.Common;
using IXVEVO.PC.Web.Presentation.Common;
using DesignPresenter = IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.AgileTestDesigner
{
	/// <summary>
	/// Hosts the agile designer's ramp-up preview and validation controls for the test of ?loadTestId:
	/// the pace and duration the preview draws, and the save (or save and run) that the validation shows.
	/// </summary>
	public class AgileTestDesigner : iPCPersistPage
	{
		protected RadioButtonList rblPace;
		protected TextBox txtDuration;
		protected Validation validation;

		protected int LoadTestId
		{
			get
			{
				int id;
				int.TryParse(Request.QueryString["loadTestId"], out id);
				return id;
			}
		}

		/// <summary>The designer presenter of the test, kept in the session.</summary>
		public DesignPresenter DLTPresenter
		{
			get
			{
				DesignPresenter presenter;
				if (!UserSite.TypedSession.DLTPresenters.TryGetValue(LoadTestId, out presenter))
					UserSite.TypedSession.DLTPresenters[LoadTestId] = presenter = new DesignPresenter(LoadTestId);
				return presenter;
			}
		}

		/// <summary>The run's duration the user entered (30 minutes when it is not a number).</summary>
		public int DurationInMinutes
		{
			get
			{
				int minutes;
				return int.TryParse(txtDuration.Text, out minutes) && minutes > 0 ? minutes : 30;
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			Session[SchedularGraph.SCHEDULAR_STATE] = string.IsNullOrEmpty(rblPace.SelectedValue) ? "1" : rblPace.SelectedValue;
		}

		/// <summary>Checks that the test can run in a new timeslot and, when asked and it can, starts it in its first test set.</summary>
		public Collection<Invalidity> Save(bool startRun)
		{
			var issues = new Collection<Invalidity>();
			var testSets = Presenter.GetTestSetPresenter();
			var instance = testSets.GetAllLoadTestInstances(LoadTestId).FirstOrDefault();
			if (instance == null)
			{
				issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = Translate("NoTestSet") });
				return issues;
			}
			var candidates = testSets.GetCandidateReservations(instance.Id, LoadTestId, true, ServerDateTime.Now, DurationInMinutes, CurrentUserName, false, 0);
			if (!candidates.IsTestValid)
				issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = Translate("TestIsInvalid") });
			var reasons = new ReasonDataManager();
			reasons.LoadReasonsFromXML(candidates.ReservationReasons);
			foreach (var reason in reasons.GetAllResourceAndLicenseSummaryReasons())
				issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = reason.MainMessage.GetMessageFromSummaryReason(reason) });
			if (issues.Count > 0)
				return issues;
			if (!startRun)
			{
				issues.Add(new Invalidity { Level = InvalidityLevel.Info, Reason = Translate("TestIsValid") });
				return issues;
			}
			var response = testSets.StartRun(instance.Id, LoadTestId, -1, DurationInMinutes, validation.GetPostRunAction(), false, 0, null, null, null);
			issues.Add(response.SuccessStatus == 1
				? new Invalidity { Level = InvalidityLevel.Info, Reason = Translate("RunStarted", response.Info) }
				: new Invalidity { Level = InvalidityLevel.Error, Reason = Translate("RunNotStarted") });
			return issues;
		}
	}
}
