using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    /// <summary>
    ///  An empty MasterPage from HTML and AspNet backbones to contain a treeview and panel with header
    ///  The ContentPlaceHolders are defined in the order which they appear in the .aspx
    /// </summary>
    public partial class EntityTreeSelectionAjaxTemplate : MasterBase
    {
        #region Logger
        /// <summary>
        /// The logger is created under the TopologyPreviewAjaxTemplate type, so entries from this
        /// class appear under that name.
        /// </summary>
        private ILTLogger _logger = LTLogger.GetLogger(typeof(TopologyPreviewAjaxTemplate));
        #endregion

        #region public properties

        /// <summary>
        /// Disables the LoadingOverlayScreenControl, so it can only be used explicitly
        /// </summary>
        public bool LoaderDisabled
        {
            // There is no getter. The value is passed straight to the overlay control, so it only
            // has an effect once that control exists.
            set { this._uiLoadingOverlayScreenControl.LoaderDisabled = value; }
        }
        /// <summary>
        /// Both values must be set before Page_Load runs, because that is when they are copied to
        /// the sliding pane.
        /// </summary>
        public string SlidingPaneTitle { get; set; }
        public bool DisableDock { get; set; }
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
            //Set the title and dockability of the panel
            TreeSlidingPane.Title = this.SlidingPaneTitle;
            // The pane is dockable unless DisableDock was set.
            TreeSlidingPane.EnableDock = !this.DisableDock;

            //Support for Hashing in Javascript
            PageHeaderManager.RegisterJavascriptInclude(Page, "jquery.js", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "mainJs", ResolveUrl("~/JS/Main.js"));
            // Registered after jQuery and Main.js, and its script may depend on those two files.
            PageHeaderManager.RegisterJavascriptInclude(Page, "EntityTreeSelectionAjaxTemplateJs", ResolveUrl("~/Templates/EntityTreeSelectionAjaxTemplate.Master.js"));

            PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterStyle.css", ResolveUrl("~/General/PerformanceCenterStyle.css"), true);
            PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterNewStyle.css", ResolveUrl("~/General/PerformanceCenterNewStyle.css"), true);

            //registering Ids to global var session for later use in JS functions
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
                    "var MasterSlidingZoneClientId = '" + TreeSlidingZone.ClientID + "';", true);
            // Both client ids are published as global JavaScript variables so the template script
            // can find the sliding zone and pane. Each block has its own GUID key, so neither is
            // dropped as a duplicate.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
                    "var MasterSlidingPaneClientId = '" + TreeSlidingPane.ClientID + "';", true);

            //administration page is fresh 9.2 with skin 91 support.
            RegisterSkin();


            // Register client script, which resets the timeout clock
            PreRender += new EventHandler(CleanAjaxTemplate_PreRender);
            // When async post back error occurred during a call to the AJAX request, this event occurs           
            scriptManager.AsyncPostBackError += scriptManager_AsyncPostBackError;
        }


        /// <summary>
        /// Each call gets a fresh GUID key, so every script passed in is emitted.
        /// </summary>
        void RunClientSideScriptOnEndOfPage(string jsToRunOnClient)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), jsToRunOnClient.Trim(), true);
        }

        /// <summary>
        /// Client script builds element ids from elementPrefix, so it must match the content
        /// placeholder's real ClientID for this render.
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
                // An aborted thread means the request was redirected, so the client is shown no
                // error for it.
                scriptManager.AsyncPostBackErrorMessage = string.Empty;
            }
            else
            {
                // All other exceptions show only generic text; the details are only logged.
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

        /// <summary>
        /// Provides a way to programmatically update the MasterPage content pane title
        /// </summary>
        /// <param name="title">The title to set the Pane</param>
        public void UpdateContentPaneTitle(string title)
        {
            this.mainHeaderLabel.Text = title;
            // Only mainHeaderUpdatePanel is updated, so an async postback re-renders the header
            // without the rest of the page.
            this.mainHeaderUpdatePanel.Update();//notify my UpdatePanel that something has changed
        }

        /// <summary>
        /// Allows the content page to add it's own elements to the right side of the Panel's header 
        /// </summary>
        /// <param name="c">any WebControl that can be dropped into a div</param>
        public void UpdateContentPaneRight(System.Web.UI.Control c)
        {
            // Each call adds another control. Controls added earlier are not removed.
            this.mainHeaderbtnPanelDiv.Controls.Add(c);
            this.mainHeaderUpdatePanel.Update();//notify my UpdatePanel that something has changed
        }
    }

}
