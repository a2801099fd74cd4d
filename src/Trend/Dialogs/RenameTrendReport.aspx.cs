/*
 * Edits the name and description of the trend report selected in the session's trending presenter.
 * Init loads the current values into the text boxes, and Load builds the two HTML error messages.
 * The OK click saves the report, then either shows an error or tells the parent window to close
 * and refresh.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using IXVEVO.PC.PCS.Common.Model;
using IXVEVO.PC.PCS.Common.DB;
using IXVEVO.PC.PCS.Common.DB.Utilities;
using IXVEVO.PC.PCS.Common.Consts;
using IXVEVO.PC.PCS.Common.Helper;
using IXVEVO.PC.PCS.Common;
using IXVEVO.PC.LTOM.Model.Users;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.PCS.Common.Data;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Trending.Business.DataProvider;
using IXVEVO.PC.Trending.Business.DataRunConvertor;
using IXVEVO.PC.Trending.Presentation.Util;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.UserSite.Lab;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Web.UI.Uitilities;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.Presentation.Api;
using AdaptorHelper = IXVEVO.PC.Web.Presentation.Adaptor.HelperAdaptor;
using IXVEVO.PC.Trending.Business.ReportManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend.Dialogs
{
    /// <summary>
    /// Serves as a maintenance page for my trending reports.
    /// </summary>
    public partial class RenameTrendReport : PageBase
    {
        /// <summary>
        /// Returns -1 when the presenter holds no positive selected id, which makes Init leave the
        /// text boxes empty.
        /// </summary>
        protected int TrendReportID
        {
            get
            {
                if (Presenter.SelectedTrendReportId > 0)
                {
                    return Presenter.SelectedTrendReportId;
                }
                return -1;
            }
        }

        private ITrendingPresenter Presenter { get { return TypedSession.iPCPresenter.GetTrendingPresenter(); } }

        /// <summary>
        /// Rebuilt from local resources in every Load and not kept between requests, so they rely
        /// on Load running before the click handler, which the page lifecycle guarantees.
        /// </summary>
        private string EMPTY_SAVE_AS_NAME;
        private string NAME_ALREADY_INUSE;

        protected void Page_Load(object sender, EventArgs e)
        {
            var tabName = GetLocalResourceObject("TrendReport").ToString();
            // The inner Format puts the tab name into the localised text, and the outer one places
            // that text as {0} beside the error icon path given as {1}.
            EMPTY_SAVE_AS_NAME = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", String.Format(GetLocalResourceObject("NameShouldNotBeEmpty").ToString(), tabName), "/loadtest/Images/SVG/Default/Error_message_icon.svg");
            NAME_ALREADY_INUSE = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}.</div>", String.Format(GetLocalResourceObject("NameAlreadyUsed").ToString(), tabName), "/loadtest/Images/SVG/Default/Error_message_icon.svg");
        }

        protected override void OnInit(EventArgs e)
        {
            // Values set here come before post data is loaded, so on a postback the user's typed
            // text replaces them.
            if (TrendReportID != -1)
            {
                TrendReportAdapter trendReport = this.Presenter.GetTrendReport(TrendReportID);

                txtName.Text = trendReport.Name;
                txtDescription.Text = trendReport.Description;
            }
        }

        protected void btnEditTrendInfo_Click(object sender, EventArgs e)
        {
            var showEditMessageOnScreen = EditTrendInfo();

            if (showEditMessageOnScreen)
                return;

            // The doubled braces are string.Format escapes, so the script sent is
            // window.parent.$scope.close({ 'Refresh': true });
            string closeEditWindowScript = string.Format("window.parent.$scope.close({{ 'Refresh': true }});");
            ScriptManager.RegisterStartupScript(this.Page, GetType(), Guid.NewGuid().ToString(), closeEditWindowScript, true);
        }

        /// <summary>
        /// Returns true when an error message was put on screen, for an empty or duplicate name,
        /// and false after a successful save.
        /// </summary>
        private bool EditTrendInfo()
        {
            var trendReport = this.Presenter.GetTrendReport(TrendReportID).ToReport();
            // Trimming makes a name of only spaces count as empty, so it is rejected.
            string name = txtName.Text.Trim();

            if (!String.IsNullOrEmpty(name))
            {
                // Only another report's name is in use, so a description-only edit keeps the name.
                if (ReportsManager.IsReportNameExist(TrendReportID, name))
                {
                    this.txtEditMessages.Text = NAME_ALREADY_INUSE;
                    return true;
                }


                trendReport.Name = name;
                // The description is saved as typed, without trimming, and the editor's name comes
                // from the session's user settings.
                trendReport.Description = txtDescription.Text;
                trendReport.LastModifiedByUserName = TypedSession.UserSettings.UserName;
                ReportsManager.SaveReportInfo(trendReport);
            }
            else
            {
                this.txtEditMessages.Text = EMPTY_SAVE_AS_NAME;
                return true;
            }
            return false;
        }
    }
}
