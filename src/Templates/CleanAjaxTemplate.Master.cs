/*
 * Serves as the master page for AJAX pages. Init registers the shared jQuery, main and dialog
 * scripts and three stylesheets. Load checks that the request comes from the current session,
 * applies the skin and wires the PreRender and async-error handlers. The session check stores a
 * session-id hash in view state on a first request and compares it on later postbacks. At
 * PreRender the master emits a startup script with the content placeholder's id prefix and the
 * loader flag, fills the keep-alive and compatibility literals, and passes LoaderDisabled to the
 * loading overlay.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using IXVEVO.PC.PCS.Common.Model;
using IXVEVO.PC.PCS.Common.DB;
using IXVEVO.PC.PCS.Common.Consts;
using IXVEVO.PC.PCS.Common.Helper;
using IXVEVO.PC.PCS.Common.DB.Utilities;
using IXVEVO.PC.PCS.Common;
using IXVEVO.PC.LTOM.Model.Users;
using IXVEVO.PC.Web.UI.UserSite.ProjectManager;
using System.Configuration.Assemblies;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.LTOM.Model.BO;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.PCS.Common.Data;
using System.Collections;
using System.Threading;
using IXVEVO.PC.LT.Design.Presentation.MSOfficeUtilities;
using IXVEVO.PC.Web.UI.Uitilities;
using IXVEVO.StringInterpolator;
using System.Configuration;
using System.Web.Configuration;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Trending.Presentation.Resources;
using System.Web;
using System.Security.Authentication;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Common;
using IXVEVO.PC.Security.SSO.Common;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class CleanAjaxTemplate : MasterBase
    {
		private readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CleanAjaxTemplate));

		/// <summary>
		/// Determines whether to display the loader at startup or not.
		/// </summary>
		public bool LoaderDisabled { private get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            PageHeaderManager.RegisterJavascriptInclude(Page, "jquery.js", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "mainJs", ResolveUrl("~/JS/Main.js"));
		    PageHeaderManager.RegisterJavascriptInclude(Page, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
			PageHeaderManager.RegisterStylesheetLink(Page, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);
			PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterStyle.css", ResolveUrl("~/General/PerformanceCenterStyle.css"), true);
			PageHeaderManager.RegisterStylesheetLink(Page, "PerformanceCenterNewStyle.css", ResolveUrl("~/General/PerformanceCenterNewStyle.css"), true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Pages that are not PageBase are always checked; PageBase pages are checked only when
            // IsSecuredPage is true.
            if (!(Page is PageBase) || (Page as PageBase).IsSecuredPage)
            {
                ValidateSessionOrigin();
            }
            
            RegisterSkin();



            PreRender += CleanAjaxTemplate_PreRender;
            scriptManager.AsyncPostBackError += scriptManager_AsyncPostBackError;
            SetScriptManagerAsyncPostBackTimeout();

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after base.OnPreRender, which raises PreRender and so runs
            // CleanAjaxTemplate_PreRender first. The overlay is a child control, so its own
            // OnPreRender runs later and sees this value when it decides whether to render its
            // loading script.
            _uiLoadingOverlayScreenControl.LoaderDisabled = LoaderDisabled;
        }

        private void ValidateSessionOrigin()
        {
            // A first request, or a postback on a PageBase with IgnoreXSRFPostBackCheck set, takes
            // this branch, so the hash is stored afresh rather than compared. Postbacks are POSTs,
            // so such a postback still needs the XSRF header or it throws.
            if (!IsPostBack || (Page is PageBase && ((PageBase)Page).IgnoreXSRFPostBackCheck))
            {
                if (Request.HttpMethod == "POST" &&
                    Request.Headers[CommonConstants.XSRF_HEADER] == null)
                {
                    _logger.Error("x-xsrf-header is null");

                    throw new InvalidOperationException("Security violation.");
                }
                ViewState["SessionID"] = TypedSession.SessionIdHash;
            }
            else
            {
                // The stored value is compared with the structural comparer, so a hash with the
                // same contents matches even though view state hands back a different instance. A
                // missing value or a different session aborts the request with an exception.
                var viewstateHash = this.ViewState["SessionID"] as IStructuralEquatable;
                if (viewstateHash == null || !TypedSession.SessionIdHash.Equals(viewstateHash, StructuralComparisons.StructuralEqualityComparer))
                {
                    _logger.Error("viewstateHash is null");
                    throw new InvalidOperationException("Security violation.");
                }
            }
        }



        private void SetScriptManagerAsyncPostBackTimeout()
        {
            try
            {
                // Uses the whole seconds of httpRuntime executionTimeout, so a 110-second
                // executionTimeout gives AsyncPostBackTimeout = 110. If the section cannot be
                // read, the exception is swallowed and the ScriptManager keeps its default.
                HttpRuntimeSection section = ConfigurationManager.GetSection("system.web/httpRuntime") as HttpRuntimeSection;
                int timeOutSec = Convert.ToInt32(section.ExecutionTimeout.TotalSeconds);
                scriptManager.AsyncPostBackTimeout = timeOutSec;
            }
            catch (Exception exception)
            {
                //nop
                //No requirement to change the timeout of a server side process
            }
        }

        private void RunClientSideScriptOnEndOfPage(string jsToRunOnClient)
        {
            // A new GUID key per call keeps every registration distinct, so no script is dropped
            // as a repeat of an earlier key. The final true wraps the text in script tags.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), jsToRunOnClient.Trim(), true);
        }

        void CleanAjaxTemplate_PreRender(object sender, EventArgs e)
        {
            string jsToRunOnClient;
            // With PageContent.ClientID 'ctl00_PageContent' and the loader enabled, the script is
            // var elementPrefix = 'ctl00_PageContent_';var loaderDisabled = 0;
            if (LoaderDisabled)
            {
                jsToRunOnClient = "var elementPrefix = '" + PageContent.ClientID + "_';var loaderDisabled = 1;";
            }
            else
            {
                jsToRunOnClient = "var elementPrefix = '" + PageContent.ClientID + "_';var loaderDisabled = 0;";
            }

            RunClientSideScriptOnEndOfPage(jsToRunOnClient);
            Defib.Text = GetSessionKeepAlive();
            this.meta.Text = GetCompatibility();
        }

        protected void scriptManager_AsyncPostBackError(object sender, AsyncPostBackErrorEventArgs e)
        {
            _logger.Error("Error occurred in the system", e.Exception);
            // The client never gets the exception text, only this generic message. A
            // ThreadAbortException, which Response.End and Response.Redirect raise, gets an empty
            // message instead, and ClearError then removes the error from the server context.
            scriptManager.AsyncPostBackErrorMessage = "Unkown error occurred.";


				if (e.Exception is ThreadAbortException)
				{
						scriptManager.AsyncPostBackErrorMessage = string.Empty;
				}

            Server.ClearError();
        }

        public override HtmlGenericControl Body
        {
            get { return PageBodyHeader;}
        }
    }
}
