/*
 * A dialog that exports a run's PAL data to a linked application and then hands off to the
 * download page. On the first request it collects the distinct script ids used by the groups of
 * the selected run's load test and keeps them in view state. Every request shows their count
 * alongside a template count. The application combo loads its items on demand. Export requires a
 * chosen application; a presenter failure shows an error, and success redirects to
 * DownloadPALData.aspx with the run id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.LoadTests;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class ExportToProduction : iPCPage
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ExportToProduction));
        /// <summary>
        /// Markup with a single {0} slot for the message; DisplayErrorMessage renders it into
        /// lblNameError.
        /// </summary>
        private const string errorMessageFormat = "<table class='InfoMessage' style='width:100%; padding-top:10px;'><tr><td style='width:30px;'><img src='/loadtest/Images/SVG/Default/default_error_message.svg' /></td><td>{0}</td></tr></table>";

        protected System.Web.UI.UpdatePanel UpdatePanel2;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.Label lblLocation;
        protected System.Web.UI.WebControls.Label lblInfoDetails;
        protected System.Web.UI.WebControls.Label lblApplication;
        protected Telerik.Web.UI.RadComboBox RadComboBoxApplication;
        protected System.Web.UI.WebControls.Label lblMessagesTitle;
        protected System.Web.UI.WebControls.Label lblNameError;
        protected HelpButton btnHelp;
        protected System.Web.UI.WebControls.Button btnExport;
        protected System.Web.UI.WebControls.Button btnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ExportToProduction.aspx.js", ResolveUrl("~/PCWeb/Dialogs/ExportToProduction.aspx.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            // The run and load test are fetched only on the first request. Postbacks read the ids
            // back from view state instead.
            if (!IsPostBack)
            {
                InitPALDataRunInfo();
            }

            // Runs on every request, so the label is rebuilt from the stored ids and a fresh
            // template count.
            ShowPALDataRunInfo();
        }

        private void InitPALDataRunInfo()
        {
            IRunBL runBL = BLRegistry.Resolve<IRunBL>();
            IRun run = runBL.Get(Presenter.SelectedRunId);
            ILoadTestBL lTestBL = BLRegistry.Resolve<ILoadTestBL>();
            var lTest = lTestBL.Get(run.LoadTestID);

            HashSet<int> ids = new HashSet<int>();
            // The HashSet removes scripts shared by several groups, and groups whose script id is
            // -1 are skipped. For example, groups with ids 5, 5, -1, 8 yield {5, 8} and a count of
            // 2.
            foreach (var g in lTest.Groups)
            {
                if (g.Script.ID!= -1)
                {
                    ids.Add(g.Script.ID);
                }
            }

            ScriptIds = ids.ToList<int>();
        }

        private void ShowPALDataRunInfo()
        {
            // The first placeholder gets the number of distinct scripts and the second gets the
            // template count for this session.
            lblInfoDetails.Text = string.Format(Translate("InfoDetailsFormat"), ScriptIds.Count, Presenter.CountSiSTemplates(TypedSession.ExternalSessionID));
        }

        /// <summary>
        /// Backed by the view state key "ScriptIds". When the key is absent, the getter returns a
        /// new empty list that is not stored, so adding to it has no lasting effect. Changes must
        /// go through the setter.
        /// </summary>
        private IList<int> ScriptIds
        {
            get
            {
                IList<int> groupIds = new List<int>();
                if (this.ViewState["ScriptIds"] != null)
                {
                    groupIds = this.ViewState["ScriptIds"] as List<int>;
                }

                return groupIds;
            }

            set
            {
                this.ViewState["ScriptIds"] = value;
            }
        }

        /// <summary>
        /// Each linked application becomes an item whose text is its name and whose value is its id
        /// as a string. The description is carried as a "Description" attribute for client use.
        /// Items are appended to whatever the combo already holds.
        /// </summary>
        protected void RadComboBoxApplication_ItemsRequested(object sender, RadComboBoxItemsRequestedEventArgs e)
        {
            foreach (ILinkedApp application in Presenter.GetLinkedApplicationPresenter().Get())
            {
                RadComboBoxItem item = new RadComboBoxItem();
                item.Text = application.Name;
                item.Value = application.Id.ToString();
                item.Attributes.Add("Description", application.Description);
                RadComboBoxApplication.Items.Add(item);
                item.DataBind();
            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            _logger.Entry("btnCreate_Click");

            // IsInputValid shows its own message, so returning here leaves that message visible
            // and skips the export.
            if (!IsInputValid())
            {
                return;
            }

            // The selected value is the application id as a string. A false result shows the
            // UnSupportedSiteScope message and skips the redirect.
            if (!this.Presenter.GetPALReportPresenter().ExportPALDataToProduction(TypedSession.ExternalSessionID,txtDescription.Text, RadComboBoxApplication.SelectedValue))
            {
                DisplayErrorMessage(Translate("UnSupportedSiteScope"));
                return;
            }
            Response.Redirect(string.Format("DownloadPALData.aspx?RunId={0}", this.Presenter.SelectedRunId));
        }

        /// <summary>
        /// The only check is that an application is chosen; an empty description passes.
        /// </summary>
        private bool IsInputValid()
        {
            _logger.Entry("IsInputValid");

            bool isValid = true;          
            if (string.IsNullOrEmpty(RadComboBoxApplication.SelectedValue))
            {
                DisplayErrorMessage(Translate("ChooseApp"));
                isValid = false;
            }
            _logger.Exit("IsInputValid");
            return isValid;
        }

        private void DisplayErrorMessage(string message)
        {
            _logger.Entry("DisplayErrorMessage");

            this.lblNameError.Text = string.Format(errorMessageFormat, message);
            // Clearing the inline display value lets the label show, in case it was hidden with
            // display:none.
            this.lblNameError.Style["display"] = "";

            _logger.Exit("DisplayErrorMessage");
        }
    }
}
