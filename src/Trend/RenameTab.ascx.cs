/*
 * Dialog that renames one tab of the current report. Page_Load resolves the tab from the "index"
 * query value on every request and fills the text box only on the first one. The OK handler
 * compares the edited text with the tab's stored name and saves through TabsManager only when they
 * differ. It then emits client script that refreshes the opener and closes the window.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class RenameTab : TrendingBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RenameTab));

        private Tab tab;

        /// <summary>
        /// Occure when the pase is load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", this.ResolveUrl("~/PCWeb/styles.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js",
                this.ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            // Reloaded on postbacks too, because btnOK_Click runs after Page_Load and reads this
            // field.
            tab = ReportObject.GetTab(TabIndex);
            if (!IsPostBack)
            {
                // Only on the first request, so the text the user typed survives the postback.
                txtTabName.Text = tab.Name;
            }
            // {0} is the localized message and {1} the warning icon URL; the validator shows this
            // HTML table as its error.
            RVTabName.ErrorMessage = String.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>",
                              GetLocalResourceObject("TabNameErrorMessage"), ConstImages.WARNING_IMAGE);
        }


        /// <summary>
        /// Occure when the OK button is presed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string script;
            if (txtTabName.Text != tab.Name)
            {
                // The name saved is whatever FindUniqeNameToTab returns for the typed text and
                // this report, not the raw text.
                string newTabName = ReportsManager.FindUniqeNameToTab(txtTabName.Text, ReportObject);
                tab.Name = newTabName;
                TabsManager.SaveTab(ReportObject.ID, tab);
                ReportObject.UpdateLastModified(CurrentUserName);
                // The opener is refreshed before the window closes so it shows the new name; an
                // unchanged name only closes.
                script = "GetRadWindow().BrowserWindow.Refresh();GetRadWindow().Close();";
            }
            else
            {
                script = "GetRadWindow().Close();";
            }

            // A fresh GUID key means this registration is never skipped as a duplicate of an
            // earlier one.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), script, true);
        }

        /// <summary>
        /// Gets current tab index.
        /// </summary>
        private int TabIndex
        {
            get
            {
                // A missing or empty "index" logs an error and yields -1; a non-numeric value
                // makes Convert.ToInt32 throw.
                if (!string.IsNullOrEmpty(Request.QueryString["index"]))
                {
                    return Convert.ToInt32(Request.QueryString["index"]);
                }
                _logger.Error("TabIndex is null");
                return -1;
            }
        }
    }
}
