using System;
using System.Web.UI;

using System.Web.UI.HtmlControls;
using Telerik.Web.UI;

using System.Web.Profile;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    /// <summary>
    /// TopologyPreviewAjaxTemplate is an empty MasterPage from HTML and AspNet backbones with no other functionality
    /// that can be used for generic AJAX enabled MasterPage
    /// </summary>
    /// <remarks>
    /// This template is inherited with topology preview left tree tab available display.
    /// </remarks>
    public partial class TopologyPreviewAjaxTemplate : MasterBase
    {
        #region Logger
        private ILTLogger _logger = LTLogger.GetLogger(typeof(TopologyPreviewAjaxTemplate));
        #endregion
        
        #region Page and Control Life Cycle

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
            // Each registration key must be unique; the stylesheets below are keyed by their file
            // names.
            PageHeaderManager.RegisterJavascriptInclude(Page, "mainJs", ResolveUrl("~/JS/Main.js"));
            PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterStyle.css", ResolveUrl("~/General/PerformanceCenterStyle.css"), true);
            PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterNewStyle.css", ResolveUrl("~/General/PerformanceCenterNewStyle.css"), true);
            // Register client script, which resets the timeout clock
            PreRender += new EventHandler(CleanAjaxTemplate_PreRender);
            // When async post back error occurred during a call to the AJAX request, this event occurs           
            RadScriptManager1.AsyncPostBackError += scriptManager_AsyncPostBackError;
        }

        /// <summary>
        /// The GUID key makes every call register a new script rather than being ignored as a
        /// repeat.
        /// </summary>
        void RunClientSideScriptOnEndOfPage(string jsToRunOnClient)
        {
            // This will register a javascript control which will load when the content page has been loaded. This is needed in ClientId's.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), jsToRunOnClient.Trim(), true);
        }

        /// <summary>
        /// Publishes the content placeholder's client id plus "_" as elementPrefix, so client
        /// script can resolve ids of controls inside the content page.
        /// </summary>
        private void CleanAjaxTemplate_PreRender(object sender, EventArgs e)
        {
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
                // An abort caused by a redirect gets an empty message, so the user sees no error.
                RadScriptManager1.AsyncPostBackErrorMessage = string.Empty;
            }
            else
            {
                // Any other exception shows only this generic message; the details go to the log
                // alone.
                RadScriptManager1.AsyncPostBackErrorMessage = "Unkown error occurred.";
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
