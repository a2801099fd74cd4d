using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    /// <summary>
    /// CleanAjaxTemplateReportingEx MasterPage as a work around for load test Ajax timeout problem.
    /// </summary>
    /// <remarks>
    /// The CleanAjaxTemplateReportingEx is an empty MasterPage from HTML and AspNet backbones with no other functionality
    /// that can be used for generic AJAX enabled MasterPage
    /// </remarks>
    public partial class CleanAjaxTemplateReportingEx : MasterBase
    {
        private ILTLogger _logger = LTLogger.GetLogger(typeof(CleanAjaxTemplateReportingEx));

        #region Page and Control's Life Cycle

        /// <summary>
        /// This event raised before DataSource control bound to its data (before the page bound to database)
        /// </summary>
        /// <remarks>
        /// Here you can pass your the parameters you would like to pass to the Select method of DataSource
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Support for Hashing in Javascript
            PageHeaderManager.RegisterJavascriptInclude(Page, "jquery.js", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            // The first argument to each Register call is its key, and every file here needs a
            // distinct key.
            PageHeaderManager.RegisterJavascriptInclude(Page, "mainJs", ResolveUrl("~/JS/Main.js"));
            PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterStyle.css", ResolveUrl("~/General/PerformanceCenterStyle.css"), true);
            PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterNewStyle.css", ResolveUrl("~/General/PerformanceCenterNewStyle.css"), true);
            PageHeaderManager.RegisterStylesheetLink(Page, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(Page, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);
            // Register client script, which resets the timeout clock
            PreRender += new EventHandler(CleanAjaxTemplate_PreRender);
            // When async post back error occurred during a call to the AJAX request, this event occurs
            scriptManager.AsyncPostBackError += scriptManager_AsyncPostBackError;
        }

        /// <summary>
        /// Each script gets a new GUID as its key, so repeated calls add new blocks instead of
        /// being dropped as duplicates.
        /// </summary>
        void RunClientSideScriptOnEndOfPage(string jsToRunOnClient)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), jsToRunOnClient.Trim(), true);
        }

        /// <summary>
        /// Writes the session keep-alive markup, then sends the content placeholder's client id
        /// prefix to client script, which builds element ids from it.
        /// </summary>
        private void CleanAjaxTemplate_PreRender(object sender, EventArgs e)
        {
            Defib.Text = GetSessionKeepAlive();
            // Get the client id of the returned content param, especially useful for Ajax applications
            string elementPrefix = string.Format("var elementPrefix = '{0}';", PageContent.ClientID + "_"); // PageContent.ClientID +"_" = ctl00_ContentPlaceHolder_; 

            RunClientSideScriptOnEndOfPage(elementPrefix);
        }

        /// <summary>
        /// Async post back error occurred during AJAX request sent to a specific UserControl\Page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void scriptManager_AsyncPostBackError(object sender, AsyncPostBackErrorEventArgs e)
        {
            // Log error
            _logger.Error("Error occurred in the system", e.Exception);

            // Filter unnecessary exceptions (because they are a result of abort & redirect to different page)
            if (e.Exception is System.Threading.ThreadAbortException)
            {
                // A ThreadAbortException comes from an abort and redirect, so the client is given
                // no error message for it.
                scriptManager.AsyncPostBackErrorMessage = string.Empty;
            }
            else
            {
                // Every other failure shows the same generic text, so exception details never
                // reach the client.
                scriptManager.AsyncPostBackErrorMessage = "Unkown error occurred.";
            }
            // Discard sever-side exception details from client side, as it might contain sensitive data
            Server.ClearError();
        }
        #endregion

        /// <summary>
        /// The body placeholder for the content pages
        /// </summary>
        public override HtmlGenericControl Body
        {
            get { return PageBodyHeader; }
        }
    }
}
