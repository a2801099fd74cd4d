using System;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
	/// <summary>
	/// Hosts the SLA wizard's steps (introduction, measurement, transactions, thresholds) for the designed test;
	/// "edit=&lt;index&gt;" edits that SLA. Finish leaves the SLA to be stored, which the measurement step does when
	/// the wizard opens again for the next SLA.
	/// </summary>
	public partial class SLAWizard : ManageLoadTestPersistBase
	{
		protected Wizard SLAWizardSteps;

		protected override Aspects PageAspect
		{
			get { return Aspects.SLA; }
		}

		protected override bool IsGlobalAspect
		{
			get { return true; }
		}

		public DesignLoadTest GetDesignLoadTest
		{
			get { return LoadTestObject; }
		}

		/// <summary>"1" when the user skips the introduction.</summary>
		public string SkipIntroduction
		{
			get { return UserSettings.GetAspectValue(Aspects.SLA, "SkipIntroduction") ?? "0"; }
			set { UserSettings.SetAspectValue(Aspects.SLA, "SkipIntroduction", value); }
		}

		public bool IsEditMode
		{
			get { return Request.QueryString["edit"] != null; }
		}

		private string NeedToSaveKey
		{
			get { return "SLAWizard.NeedToSave." + LoadTestObject.LoadTestID; }
		}

		public bool IsNeedToSaveSLA
		{
			get { return Session[NeedToSaveKey] != null; }
		}

		public void ClearNeedToSaveSLA()
		{
			Session.Remove(NeedToSaveKey);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				if (IsEditMode)
					LoadTestObject.SLA.NewSLADefinition = LoadTestObject.SLA.GetSelectedSLADefinition(Convert.ToInt32(Request.QueryString["edit"]));
				if (SkipIntroduction == "1")
					SLAWizardSteps.ActiveStepIndex = 1;
			}
		}

		protected void OnFinish(object sender, WizardNavigationEventArgs e)
		{
			Session[NeedToSaveKey] = true;
			Response.Redirect("SLAWizard.aspx?testID=" + LoadTestObject.LoadTestID, false);
		}
	}
}
