using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PC_Common;
using IXVEVO.PC.Web.UI.UserSite.Sites;
using Telerik.Web.UI;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.ModelValidations;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PCP.BL.PAL;
using hp.PCN;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Report completion class - creates the control panel for report guidelines. This class does not hold the logic for reports completion %
    /// </summary>
    public partial class ReportCompletion : PALUserControl
    {
        #region Controls

        /// <summary>
        /// Only shows the completion percentage and the next-step list; the percentage itself comes
        /// from the presenter.
        /// </summary>
        protected Label lblReportCompletionTitle;
        protected global::IXVEVO.PC.Web.UI.WebControls.Progress progressBar;
        protected RadListView RadListView1;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the PAL dataset presenter.
        /// </summary>
        /// <value>The PAL dataset presenter.</value>
        protected IDataSetsPresenter DataSetsPresenter
        {
            get { return PAL.Presenter.GetDataSetsPresenter(); }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Display % of completion
            var completionPercentage = DataSetsPresenter.GetReportCompletionPercentage();
            // The percentage is recalculated and the list rebound on every load, postbacks
            // included.
            progressBar.Percentage = completionPercentage;
            progressBar.Update();
            RadListView1.Rebind();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The handler is attached in Init so it is in place before Rebind in Page_Load raises
            // NeedDataSource.
            RadListView1.NeedDataSource += RadListView1_NeedDataSource;
        }

        /// <summary>
        /// Handles the NeedDataSource event of the RadListView1 control.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.RadListViewNeedDataSourceEventArgs"/> instance containing the event data.</param>
        protected void RadListView1_NeedDataSource(object source, RadListViewNeedDataSourceEventArgs e)
        {
            RadListView1.DataSource = DataSetsPresenter.NextStepsInFlow;
        }
        #endregion

        #region helper methods

        #region RadListView related helper methods
        /// <summary>
        /// Gets the stage icon URL.
        /// </summary>
        /// <param name="appObj">The app obj.</param>
        /// <returns>URL as string</returns>
        protected string GetStageIcon(object appObj)
        {
            // The item must be the name of a Flow member, or Enum.Parse throws. Unlisted members
            // get no icon.
            switch ((Flow)Enum.Parse(typeof(Flow), appObj.ToString()))
            {
                case Flow.SelectDataSet:
                    return "<img src=\"/loadtest/Images/SVG/Default/default_PAL_DataSet.svg\"></img>";
                case Flow.AddActions:
                    return "<img src=\"/loadtest/Images/OneVoice/ictb_data_application_16x16.png\"></img>";
                case Flow.MapTransactions:
                    return string.Format("<img src=\"{0}\"></img>", ConstImages.CustomMeasurements);
                case Flow.QuickMappingTransactions:
                    return "<img src=\"/loadtest/Images/OneVoice/ictb_transaction_link_16x16.png\"></img>";
                case Flow.AddLocations:
                    return "<img src=\"/loadtest/Images/OneVoice/ictb_data_application_16x16.png\"></img>";
                case Flow.GeneratePALReport:
                case Flow.GeneratePALReportDefault:
                    return string.Format("<img src=\"{0}\"></img>", ConstImages.PALReport);
                case Flow.GeneratedPALReport:
                case Flow.GeneratedPALReportDefault:
                    return string.Format("<img src=\"{0}\"></img>", ConstImages.PALReport);
                case Flow.DataScaling:
                    return "<img src=\"/loadtest/Images/OneVoice/ictb_go_down_to_change_16.png\"></img>";
                case Flow.ExportData:
                    return string.Format("<img src=\"{0}\"></img>", ConstImages.ExportPALData);
                default:
                    return "";
            }

        }

        /// <summary>
        /// Gets the stage title.
        /// </summary>
        /// <param name="appObj">The other object.</param>
        /// <returns>HTML for the certain stage title</returns>
        protected string GetStageTitle(object appObj)
        {
            // The title is looked up in the local resources under the step name itself.
            return String.Format("<label style=\"font-size:14px\">{0}</label>", GetLocalResourceObject(appObj.ToString()));
        }

        /// <summary>
        /// Gets the stage description.
        /// </summary>
        /// <param name="appObj">The app obj.</param>
        /// <returns>HTML for the certain stage description</returns>
        protected string GetStageDescription(object appObj)
        {
            var link = GetStageLink(appObj);

            // The description resource key is the step name plus "Description". The "ClickHere"
            // text only shows when there is a link, but the anchor is always rendered.
            return string.Format("<label style=\"font-size:12px\">{0}</label><br /><a href=\"#\" onclick=\"{1}\">{2}</a>",
                GetLocalResourceObject(String.Format("{0}Description", appObj)), link,
                (!string.IsNullOrEmpty(link) ? GetLocalResourceObject("ClickHere").ToString() : ""));
        }

        /// <summary>
        /// Gets the stage link.
        /// This method checks whether the permission of user is "Edit" to show the link.
        /// </summary>
        /// <param name="appObj">The app obj.</param>
        /// <returns>URL as string</returns>
        private string GetStageLink(object appObj)
        {
            // Without edit permission every step gets an empty link, so no click text is shown.
            if (PAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
            {
                // AddActions and AddLocations open the same window in mode 1, and QuickMapping and
                // Map transactions share a window in modes 0 and 1.
                switch ((Flow)Enum.Parse(typeof(Flow), appObj.ToString()))
                {
                    case Flow.SelectDataSet:
                        return string.Format("javascript:openSelectDataWindow('{0}', '0')", PAL.Presenter.ReportId);
                    case Flow.AddActions:
                        return string.Format("javascript:openSelectDataWindow('{0}', '1')", PAL.Presenter.ReportId);
                    case Flow.QuickMappingTransactions:
                        return string.Format("javascript:openQuickMappingWindow('{0}', '0')", PAL.Presenter.ReportId);
                    case Flow.MapTransactions:
                        return string.Format("javascript:openQuickMappingWindow('{0}', '1')", PAL.Presenter.ReportId);
                    case Flow.AddLocations:
                        return string.Format("javascript:openSelectDataWindow('{0}', '1')", PAL.Presenter.ReportId);
                    case Flow.GeneratePALReport:
                    case Flow.GeneratePALReportDefault:
                    case Flow.GeneratedPALReport:
                    case Flow.GeneratedPALReportDefault:
                        return "";
                    case Flow.DataScaling:
                        return string.Format("javascript:openScalingWindow('{0}')", PAL.Presenter.ReportId);
                    case Flow.ExportData:
                        return "";
                }
            }
            return "";
        }
        #endregion

        #endregion
    }
}
