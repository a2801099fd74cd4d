using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
	/// <summary>
	/// The report's select-data window (PAL/SelectData.aspx?ReportId=, opened by openSelectDataWindow
	/// and openSelectDataWindowFirstLoad): the data set chosen in the data-set grid (those of the
	/// report's application only, when filtered; those in the report already are left out) and the
	/// runs chosen among the finished runs of a test set are added to the report.
	/// </summary>
	public class SelectData : PALPageBase
	{
		protected PALDataSetsTree PALDataSetsTree;
		protected SelectRunResults SelectRunResultsControl;
		protected CheckBox chkLinkedProduction;
		protected TextBox txtTestSetId;
		protected Button btnShowRuns;
		protected Button btnOK;
		protected Label lblMessage;

		/// <summary>True when only the data sets of the report's application are offered.</summary>
		public bool IsLinkedProductionFilter
		{
			get { return chkLinkedProduction.Checked; }
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			Title = Translate("SelectData") + " - " + Presenter.Name;
			lblMessage.Text = "";
			if (!IsPostBack)
				chkLinkedProduction.Checked = Presenter.SelectedApplicationId > 0;
		}

		protected void btnShowRuns_Click(object sender, EventArgs e)
		{
			int testSetId;
			if (!int.TryParse(txtTestSetId.Text, out testSetId))
			{
				lblMessage.Text = Translate("InvalidTestSet");
				return;
			}
			var reportRuns = Presenter.GetDataSetsPresenter().ReportData.Where(i => i.ContextType == DataType.Testing).Select(i => i.ReportItem.ContextId).ToList();
			SelectRunResultsControl.RefreshRunResults(ApplicationContext.Project, testSetId, -1, reportRuns);
		}

		protected void btnOK_Click(object sender, EventArgs e)
		{
			int added = 0;
			var dataSets = TypedSession.iPCPresenter.GetPALDataSetPresenter();
			var dataSet = dataSets.GetDataSet(dataSets.SelectedDataSetId);
			if (dataSet != null && dataSet.IsNode && !Presenter.GetDataSetsPresenter().ReportData.Any(i => i.ContextType == DataType.Production && i.ReportItem.ContextId == dataSet.Id))
			{
				Presenter.PublishDataSet(dataSet.Id);
				added++;
			}
			foreach (var run in SelectRunResultsControl.GetSelectedRunResults())
			{
				Presenter.PublishRun(run.Run.ID);
				added++;
			}
			if (added == 0)
			{
				lblMessage.Text = Translate("NothingSelected");
				return;
			}
			Presenter.UpdateReportLastModified();
			ScriptManager.RegisterStartupScript(this, GetType(), "close", string.Format("closeSelectDataWindow({0});", added), true);
		}
	}
}
