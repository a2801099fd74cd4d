/*
 * Shows the workload view of a selected PAL report for one load test, named by the testID query
 * value. The selected report ID lives in view state and is also saved in per-test page settings,
 * so the last report reappears on the next visit. Loading a report fetches its presenter, adds the
 * traffic view control to the placeholder and renders its workload tips. When no report is loaded,
 * a link prompts the user to pick one through a client dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.Web.UI.Personalization;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class PALWorkloadView : PersistPageBase {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PALWorkloadView));

        private const string SELECTED_REPORT_ID = "SelectedReportID";
        private Presenter _presenter;
        private int _entityID;

        protected void Page_Load(object sender, EventArgs e) {
            PageHeaderManager.RegisterJavascriptInclude(Page, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "PALWorkloadView.aspx.js", ResolveUrl("~/ManageLoadTest/PALWorkloadView.aspx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));

            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);

            if (!IsPostBack) {
                Title = base.Translate("SelectPALReport");
                // -1 marks no selection; the saved setting is used only when it parses as an
                // integer.
                SelectedReportID = -1;
                string reportId = EntitySettings.GetAspectValue(PageAspect, LoadTestID);
                int id;
                if (!string.IsNullOrEmpty(reportId) && int.TryParse(reportId, out id)) {
                    SelectedReportID = id;
                    HidSelectedReportID.Value = id.ToString();
                    LoadPALData();
                }
            }
            SetSelectReportMessage();
        }

        protected void ButtonClicked(object sender, RadToolBarEventArgs args) {
            string commandName = ((RadToolBarButton)args.Item).CommandName;
            switch (commandName) {
                case "SelectReport":
                    int selectedReportID;
                    try {
                        // The client dialog writes the chosen ID into the hidden field; an
                        // unparsable value becomes -1.
                        selectedReportID = int.Parse(HidSelectedReportID.Value);
                    } catch {
                        selectedReportID = -1;
                    }
                    SelectedReportID = selectedReportID;
                    break;
                // Refresh keeps the current ID; both commands then reload the data and update the
                // prompt.
                case "Refresh":
                    break;

            }

            LoadPALData();
            SetSelectReportMessage();

        }

        private void LoadPALData() {
            // Only IDs above 3000 are loaded; any lower value, including -1, loads nothing.
            if (SelectedReportID > 3000) {
                try {
                    _presenter = IXVEVO.PC.PAL.PresentationModel.PresenterManager.GetPresenter(SelectedReportID);
                    Presenter.GetDashboardPresenter().Load();
                } catch (Exception exp) {
                    // On failure the saved setting is cleared and the ID reset, so the next visit
                    // does not retry this report.
                    _logger.Error("unable to load report with id" + SelectedReportID);
                    _logger.Error(exp);
                    EntitySettings.SetAspectValue(PageAspect, LoadTestID, string.Empty);
                    SelectedReportID = -1;
                    return;
                }
                Title = base.Translate("PALReport", Presenter.Name);

                // add control
                Control control = Page.LoadControl("~/PAL/Views/TrafficView.ascx");
                // The loaded control is cast to TrafficView below to read its workload tips.
                control.ID = PAL.Default.ConstTabs.DesignLoadTest.ToString();
                ControlPlaceHolder.Controls.Add(control);
                control.Visible = true;
                IList<string> workloadTips = ((PAL.Views.TrafficView)control).View.GetWorkloadTips();
                lblTips.Text = GetHtmlTips(workloadTips);
                // Saving only after a successful load makes this report the one restored on the
                // next first visit.
                EntitySettings.SetAspectValue(PageAspect, LoadTestID, SelectedReportID.ToString());
            }
        }

        public Presenter Presenter {
            get {
                return _presenter;
            }
        }

        /// <summary>
        /// Takes the first tip as a bold heading and the rest as list items, removing the first
        /// entry from the caller's list; for A, B it gives &lt;b&gt;A&lt;/b&gt;&lt;/
        /// br&gt;&lt;ul&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ br&gt;&lt;/ul&gt;, and an empty list gives
        /// an empty string.
        /// </summary>
        private static string GetHtmlTips(IList<string> tipsList) {

            string htmlTips = "";
            if (tipsList.Count > 0) {
                string firsttipsList = tipsList.First();

                tipsList.RemoveAt(0);

                htmlTips += string.Format("<b>{0}</b></ br>", firsttipsList);

                htmlTips += "<ul>";
                foreach (string tips in tipsList) {
                    htmlTips += string.Format("<li>{0}</li></ br>", tips);
                }
                htmlTips += "</ul>";
            }
            return htmlTips;
        }

        protected override bool IsGlobalAspect {
            get {
                return true;
            }
        }

        protected override Aspects PageAspect {
            get {
                return Aspects.PALWorkloadView;
            }
        }

        public override int EntityID {
            get {
                // Zero means not yet parsed; since LoadTestID returns an empty string rather than
                // null, a failed parse leaves zero and the parse repeats on the next read.
                if (_entityID == 0) {
                    int entityID;
                    int.TryParse(LoadTestID, out entityID);
                    if (LoadTestID != null) {
                        _entityID = entityID;
                    }
                }
                return _entityID;
            }
        }

        public override bool IsGlobalPersonaliztion {
            get {
                return false;
            }
        }

        protected string LoadTestID {
            get {
                // A missing or empty testID gives an empty string.
                if (!string.IsNullOrEmpty(Request.QueryString["testID"])) {
                    return Request.QueryString["testID"];
                }
                return "";
            }            
        }

        protected void SetSelectReportMessage() {
          
            // Below 3000 the error table is shown with a link that opens the report selection
            // dialog.
            if (SelectedReportID < 3000) {
                ErrorTableControl.Style.Add("display", "block");
                ErrorMessageControl.Text = String.Format("<a href='#' onclick=\"showSelectReportDialog(); return false;\">{0}</a>", base.Translate("NoDataSelectReport"));
            }
            else {
                if (ErrorTableControl.Style["display"] != "none") {
                    ErrorTableControl.Style.Add("display", "none");
                }
            }
        }

        protected HtmlTable ErrorTableControl {
            get {
                return tblErr;
            }
        }

        protected Label ErrorMessageControl {
            get {
                return lblErr;
            }
        }

        protected int SelectedReportID {
            get {
                int iFile;
                // A value that fails to parse reads as 0.
                Int32.TryParse(ViewState[SELECTED_REPORT_ID].ToString(), out iFile);
                return iFile;
            }
            set {
                ViewState[SELECTED_REPORT_ID] = value;
            }
        }


    }
}
