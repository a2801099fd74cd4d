/*
 * Copies the selected trend report under a new name. Init proposes the first free name built from
 * the original, and Load builds three HTML error messages. The save click checks the name and
 * clones the report for the current user, then either shows an error or asks the parent window to
 * close and refresh.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using IXVEVO.PC.Common;
using IXVEVO.PC.PCS.Common.Consts;
using IXVEVO.PC.PCS.Common.Data;
using IXVEVO.PC.PCS.Common.DB;
using IXVEVO.PC.PCS.Common.Helper;
using IXVEVO.PC.PCS.Common.Model;
using IXVEVO.PC.LTOM.Model.Users;
using IXVEVO.PC.Trending.Business.DataProvider;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Trending.Presentation.Util;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.Uitilities;
using IXVEVO.PC.Trending.Business.WebPartManagement;
using IXVEVO.PC.Web.Presentation.Api;
using AdaptorHelper = IXVEVO.PC.Web.Presentation.Adaptor.HelperAdaptor;
using IXVEVO.PC.Trending.Business.ReportManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend.Dialogs
{
    /// <summary>
    /// Serves as a maintenance page for my trending reports.
    /// </summary>
    public partial class RenameTrendingReport : PageBase
    {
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
        private IList<TrendReportAdapter> ProjectTrendReports { get { return Presenter.GetTrendReports; } }
        private ITrendingPresenter Presenter { get { return TypedSession.iPCPresenter.GetTrendingPresenter(); } }

        /// <summary>
        /// Built afresh in every Load and not kept between requests, so the click handler depends
        /// on Load having run first in the same request.
        /// </summary>
        private string EMPTY_SAVE_AS_NAME;
        private string ITEM_NOT_SAVED;
        private string NAME_ALREADY_INUSE;

        protected void Page_Load(object sender, EventArgs e)
        {
            var tabName = GetLocalResourceObject("TrendReport").ToString();
            EMPTY_SAVE_AS_NAME = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px; padding-left: 10px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}</div>", String.Format(GetLocalResourceObject("NameShouldNotBeEmpty").ToString(), tabName), "/loadtest/Images/SVG/Default/Error_message_icon.svg");
            ITEM_NOT_SAVED = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px; padding-left: 10px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}</div>", String.Format(GetLocalResourceObject("CannotBeSaved").ToString(), tabName), "/loadtest/Images/SVG/Default/Error_message_icon.svg");
            NAME_ALREADY_INUSE = String.Format("<img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px; padding-left: 10px;' src='{1}'/> <div style='display: inline-block;' class='fieldValidator'>{0}</div>", String.Format(GetLocalResourceObject("NameAlreadyUsed").ToString(), tabName), "/loadtest/Images/SVG/Default/Error_message_icon.svg");
        }

        protected override void OnInit(EventArgs e)
        {
            if (TrendReportID != -1)
            {
                string trendReportName = this.Presenter.GetTrendReport(TrendReportID).Name;
                this.txtSaveAsName.Text = GetAvailableName(trendReportName);
                // The proposed name and the 50-character limit are applied in Init on every
                // request; on a postback the posted text replaces the proposal.
                this.txtSaveAsName.MaxLength = 50;
                this.txtMessages.Text = String.Empty;
            }
        }

        protected void btnSaveAsTrendInfo_Click(object sender, EventArgs e)
        {
            var showEditMessageOnScreen = SaveAsTrendInfo();

            if (showEditMessageOnScreen)
                return;

            // Braces are doubled only to escape string.Format, so the client receives close({
            // 'Refresh': true }).
            string closeSaveAsWindowScript = String.Format("window.parent.$scope.close({{ 'Refresh': true }});");
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), Guid.NewGuid().ToString(), closeSaveAsWindowScript, true);
        }

        /// <summary>
        /// Tries suffixes from 1 upward and returns the first name no report uses. For base
        /// 'Sales', if 'Sales_1' exists and 'Sales_2' does not, it returns 'Sales_2'. The GUID is
        /// reached only if every suffix below Int32.MaxValue is taken.
        /// </summary>
        private static string GetAvailableName(string baseName)
        {
            for (int i = 1; i < Int32.MaxValue; i++)
            {
                string name = (baseName + "_" + i);
                if (!ReportsManager.IsReportNameExist(name))
                {
                    return name;
                }
            }

            return Guid.NewGuid().ToString();
        }

        private bool SaveAsTrendInfo()
        {
            // Unlike the rename dialog, the name is not trimmed here, so surrounding spaces are
            // kept and a name of only spaces passes the empty check.
            string tmpTrendReportName = txtSaveAsName.Text;
            if (!String.IsNullOrEmpty(tmpTrendReportName))
            {
                // Uses the one-argument overload, which takes no report id to exclude, unlike the
                // rename dialog's call.
                if (ReportsManager.IsReportNameExist(tmpTrendReportName))
                {
                    this.txtMessages.Text = NAME_ALREADY_INUSE;
                    return true;
                }

                // CloneReport returns an id; zero or a negative value is treated as a failed save
                // and shows the not-saved message.
                int trendId = ReportsManager.CloneReport(TrendReportID, tmpTrendReportName, TypedSession.UserSettings.UserName);
                if (trendId <= 0)
                {
                    this.txtMessages.Text = ITEM_NOT_SAVED;
                    return true;
                }
            }
            else
            {
                this.txtMessages.Text = EMPTY_SAVE_AS_NAME;
                return true;
            }
            // False means the copy was made and the caller may close the dialog; true means a
            // message is on screen.
            return false;
        }
    }
}
