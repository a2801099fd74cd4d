/*
 * Serves as a master page for AJAX pages and follows the same lifecycle as CleanAjaxTemplate. Init
 * registers shared scripts and stylesheets. Load verifies where the request comes from, applies
 * the skin and wires the handlers. PreRender emits the client-id prefix and loader flag, fills the
 * keep-alive and compatibility literals, and hands LoaderDisabled to the loading overlay. The
 * session check has no opt-out for postbacks, so every postback must carry the session hash stored
 * on the first request.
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
using IXVEVO.PC.Security.SSO.Common;



namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class CleanAjaxLoginTemplate : MasterBase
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

            // Only PageBase pages with IsSecuredPage false skip the check; any other page type is
            // always checked.
            if (!(Page is PageBase) || (Page as PageBase).IsSecuredPage)
            {
                ValidateSessionOrigin();
            }
            RegisterSkin();
            // Handlers are attached again in each Load, because event subscriptions do not survive
            // between requests.
            this.PreRender += new EventHandler(CleanAjaxTemplate_PreRender);
            scriptManager.AsyncPostBackError+=new EventHandler<AsyncPostBackErrorEventArgs>(scriptManager_AsyncPostBackError);

            SetScriptManagerAsyncPostBackTimeout();

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after base.OnPreRender has raised PreRender. The overlay is a child control, so
            // its own PreRender runs later and reads the flag then.
            _uiLoadingOverlayScreenControl.LoaderDisabled = LoaderDisabled;
        }

        private void ValidateSessionOrigin()
        {
            // A first GET only stores the hash. A first POST, such as a form posted in from
            // another page, must also carry the XSRF header or it throws.
            if (!IsPostBack)
            {
                if (Request.HttpMethod == "POST" && Request.Headers[CommonConstants.XSRF_HEADER] == null)
                {
                    _logger.Error("x-xsrf-header is null");
                 
                    throw new InvalidOperationException("Security violation.");
                }
                ViewState["SessionID"] = TypedSession.SessionIdHash;
            }
            else
            {
				var viewstateHash = this.ViewState["SessionID"] as IStructuralEquatable;
				// Structural comparison matches hashes with equal contents, because the view-state
				// copy is a different instance. If the value is absent or belongs to another
				// session, the request is aborted with an exception.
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
			    HttpRuntimeSection section = ConfigurationManager.GetSection("system.web/httpRuntime") as HttpRuntimeSection;
			    // Takes whole seconds of executionTimeout, so 110 seconds gives 110. Any failure
			    // reading the section leaves the ScriptManager default in place.
			    var timeOutSec = Convert.ToInt32(section.ExecutionTimeout.TotalSeconds);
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
            // A fresh GUID key per call keeps each registration distinct; true asks for script
            // tags around the text.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), jsToRunOnClient.Trim(), true);
        }

        void CleanAjaxTemplate_PreRender(object sender, EventArgs e)
        {
            string jsToRunOnClient;
            if (LoaderDisabled)
            {
                // With PageContent.ClientID 'ctl00_PageContent' and the loader disabled, the
                // script is var elementPrefix = 'ctl00_PageContent_';var loaderDisabled = 1;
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
			// The client sees a generic message, or none for a ThreadAbortException such as
			// Response.Redirect raises. ClearError then removes the error from the server context.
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
