/*
 * Handles the ASP.NET application lifecycle. At startup it reads the forbidden page setting,
 * deletes the PAL and PC API temp folders, and registers the PC API unless configuration disables
 * it. On each request it sets the thread culture, and it bypasses URL authorization when an SSO
 * app context exists or the forbidden page is requested. For handlers marked
 * IAuthenticationRequiredForPcApi, login redirects and errors become 401 responses with a
 * WWW-Authenticate header. Other errors are logged, stored in session and redirected to the error
 * page. Session end cleans presenters, the session temp folder and iPC logins, and application end
 * can log the shutdown reason.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.API.Utils;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.Common.Utils;
using IXVEVO.PC.DataProcessor.Controllers;
using IXVEVO.PC.PAL.Model.FileStorageManagemet;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Security.SSO.Interfaces;
using IXVEVO.PC.Security.SSO.MessageHandlers;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Trending.Controllers;
using IXVEVO.PC.Web.UI.UserSite.WebCore;
using IXVEVO.SEV.BL;
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>
	/// Summary description for Global.
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// One static logger is shared by every application instance and is exposed through Logger.
		/// </summary>
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Global));
		/// <summary>
		/// Holds the lower-cased forbidden page URL, set once by InitForbiddenPageURL at start;
		/// while it is null or empty, IsForbiddenPage always returns false.
		/// </summary>
		private static string _forbiddenPageUrl = null;

		/// <summary>
		/// logger
		/// </summary>
		public static ILTLogger Logger
		{
			get
			{
				return _logger;
			}
		}

		/// <summary>
		/// After the first successful lookup, the culture is cached in Application state under
		/// "serverCulture". If ServerCulture.GetCulture returns null, en-US is returned without
		/// being cached, so later requests retry the lookup.
		/// </summary>
		internal CultureInfo ApplicationCulture
		{
			get
			{
				var cul = Application["serverCulture"] as CultureInfo;

				if (cul == null)
				{
					cul = ServerCulture.GetCulture();
					if (cul == null)
						return new CultureInfo("en-US");

					Application["serverCulture"] = cul;
				}

				return cul;
			}
		}
		/// <summary>
		/// DeleteTempFolders and ConfigurePcAPI both resolve services from
		/// PcApiServiceRegistry.Container.
		/// </summary>
		protected void Application_Start(Object sender, EventArgs e)
		{
			_logger.Entry(System.Reflection.MethodBase.GetCurrentMethod().Name);

			InitForbiddenPageURL();

			DeleteTempFolders();

			ConfigurePcAPI();

			_logger.Exit(System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// The API is skipped only when DisablePcApi parses as a boolean true; for example "True"
		/// disables it, while a missing value or "yes" leaves it enabled. Both configurators
		/// register against the same GlobalConfiguration.
		/// </summary>
		private static void ConfigurePcAPI()
		{
			bool disablePcApi;
			if (bool.TryParse(ConfigurationManager.AppSettings["DisablePcApi"], out disablePcApi) && disablePcApi)
			{
				_logger.Info("PC API is disabled according to configuration parameter value named DisablePcApi");
				return;
			}

			PcApiServiceRegistry.Container.Resolve<API.Common.Interfaces.IConfigurePcApi>().ConfigurePcApi(GlobalConfiguration.Configuration);
			new global::PC.Internal.WebAPI.Configuration.PcWebApiConfigurator().ConfigurePcApi(GlobalConfiguration.Configuration);
		}

		protected void Application_EndRequest(object sender, EventArgs e)
		{
			// Only a 302 to the forms login URL from a PC API handler is rewritten, so API clients
			// get a 401 status instead of the HTML login page. Clearing RedirectLocation and the
			// content removes both the redirect target and its body.
			if (this.Context.Response.StatusCode == (int)System.Net.HttpStatusCode.Redirect
				&& Context.Handler is IAuthenticationRequiredForPcApi
				&& this.Context.Response.RedirectLocation.Contains(FormsAuthentication.LoginUrl))
			{
				SetUnAuthorizedResponseDataForPcApi();

				Response.RedirectLocation = string.Empty;
				this.Context.Response.ClearContent();
			}
		}

		private void SetUnAuthorizedResponseDataForPcApi()
		{
			Response.StatusCode = (int)System.Net.HttpStatusCode.Unauthorized;
			Response.StatusDescription = "Authentication needed";

			const string headerName = "WWW-Authenticate";
			var authenticationPoint = PcApiServiceRegistry.Container.Resolve<API.Common.Interfaces.IAuthenticationInfo>().AuthenticationPoint;
		    var scheme = Request.Url.Scheme;
		    var uri = new Uri(string.Format("{0}://{1}{2}/{3}", scheme, Environment.MachineName, Request.ApplicationPath, authenticationPoint));

			var headerValue = string.Format("LWSSO realm={0}", uri.AbsoluteUri);

			Response.Headers.Add(headerName, headerValue);
		}

		/// <summary>
		/// SkipAuthorization affects only the current request; all other requests still go through
		/// normal URL authorization.
		/// </summary>
		void Application_AuthenticateRequest(object sender, EventArgs e)
		{
			//PC API requests are authenticated explicitly after EndRequest event
			if (SSOHttpModule.GetAppContext(Context) != null || IsForbiddenPage())
			{
				//reason of setting this to true is that when handling custom error page we can end up in an endless loop as the URLAuthorizationModule is always checking the file name given in the configuration, so we can't handle the error page
				//in an efficient way but only within Page_Load, which is too late - because the HttpModule has already handled the redirect.
				//so we also let the main application handle the erors probably via the UrlAuthorization by ourself, instead of leaving it to the HttpModule
				HttpContext.Current.SkipAuthorization = true;
			}
		}

		/// <summary>
		/// If reading or lower-casing the setting fails, the field is reset to null, which turns
		/// off forbidden page detection.
		/// </summary>
		private static void InitForbiddenPageURL()
		{
			try
			{
				//set forbidden page URL
				string forbiddenPageUrl = ConfigurationManager.AppSettings["ForbiddenErrorPage"];
				if (!String.IsNullOrEmpty(forbiddenPageUrl))
				{
					_forbiddenPageUrl = forbiddenPageUrl.ToLower();
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Failed to read forbidden page URL", ex);
				_forbiddenPageUrl = null;
			}
		}

		/// <summary>
		/// Matches a substring of the lower-cased local path. For example, the setting
		/// "Forbidden.aspx" is stored as "forbidden.aspx" and matches
		/// "/LoadTest/General/Forbidden.aspx".
		/// </summary>
		bool IsForbiddenPage()
		{
			//as we lose the SSO querystring token when the forbidden page url executed, in PCS does not work 
			//see other places similar to this comment that handle endless loops under forbidden page
			if ((!string.IsNullOrEmpty(_forbiddenPageUrl)) && (Context.Request.Url.LocalPath.ToLower().ToLower().Contains(_forbiddenPageUrl)))
			{
				return true;
			}

			return false;
		}

		void Application_AuthorizeRequest(object sender, EventArgs e)
		{
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
			// The application culture is applied unless UseMachineCulture equals "true" in any
			// letter case; a missing setting counts as "false".
			if ((System.Configuration.ConfigurationManager.AppSettings["UseMachineCulture"] ?? "false").ToLower() != "true")
			{
				var culture = this.ApplicationCulture;
				System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}

			_logger.Debug(string.Format("PCS UI culture {0} Culture {1}", System.Threading.Thread.CurrentThread.CurrentUICulture.Name, System.Threading.Thread.CurrentThread.CurrentCulture));
		}

		/// <summary>
		/// An HttpUnhandledException is unwrapped to its inner exception, and that exception is
		/// stored in Session["Error"] when a session exists.
		/// </summary>
		protected void Application_Error(Object sender, EventArgs e)
		{
			var ex = this.Context.Error;
			if (ex is HttpUnhandledException)
			{
				_logger.Fatal("HttpUnhandledException was caught", ex);
				ex = this.Context.Error.InnerException;
			}
			
			if (ex != null)
			{
				_logger.Error("Application Error", ex);
				if (HttpContext.Current != null && HttpContext.Current.Session != null)
					HttpContext.Current.Session["Error"] = ex;
			}
			else
				_logger.Error("Application Error");
			

			// PC API handlers get the same 401 response as in EndRequest, and Response.End stops
			// processing so no redirect follows.
			if (Context.Handler is IAuthenticationRequiredForPcApi)
			{
				SetUnAuthorizedResponseDataForPcApi();
				Response.End();
				return;
			}

			// The redirect is skipped when the error page itself fails, which keeps the error page
			// from redirecting to itself.
			if (!this.Request.AppRelativeCurrentExecutionFilePath.EndsWith("/General/ErrorPage.aspx"))
			{
			    // Any request path that contains "Trend" sets a fixed message for the error page
			    // to show.
			    var trendHandlerExecuted = Request.AppRelativeCurrentExecutionFilePath.Contains("Trend");

				if (trendHandlerExecuted)
				{
					Session["ErrorMessage"] = "Current trend report is no longer supported.";
				}

				if (HttpContext.Current != null)
				{
					HttpContext.Current.Server.ClearError();
					if (!Response.IsRequestBeingRedirected)
					{
						HttpContext.Current.Response.Redirect("~/General/ErrorPage.aspx");
					}
				}
			}

			// The error is cleared on every non-API path, so ASP.NET does not render its own error
			// page.
			Server.ClearError();
		}

		/// <summary>
		/// Each cleanup step has its own try block, so a failure in one step is logged and the
		/// remaining steps still run.
		/// </summary>
		protected void Session_End(object sender, EventArgs e)
		{
			_logger.Entry("Session_End");
			try
			{
				PresenterManager.CleanPresenters(Session["PALPresenter"]);
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("Unable to clean PAL presenters, exception:{0}", ex.Message), ex);
			}

			try
			{
				if (Session["ExternalSessionID"] != null)
				{
					var localSessionRoot = DownloadManager.GetSessionLocalPath(Session["ExternalSessionID"].ToString());
					if (Directory.Exists(localSessionRoot))
					{
						// File attributes are cleared before the recursive delete so that file
						// attributes do not block it.
						ClearAttributes(localSessionRoot);
						_logger.Info(string.Format("Delete session Temp directory - {0}", localSessionRoot));
						Directory.Delete(localSessionRoot, true);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("Unable to delete session Temp directory,exception:{0}", ex.Message));
				_logger.Error(ex);
			}

			try
			{
				if (IsLoginToiPC)
				{
					var appContext = Session["AppContext"] as AppContext;
					if (appContext != null)
					{
						IXVEVO.PC.Security.SSO.AppContext.Current = appContext; //must be for user-defined logOut    
						BLRegistry.Resolve<IAuthenticationBL>().LogOut(); //to invoke user-defined logOut    
						_logger.Info("Session end, logout user");
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format("Unable to logout user, exception:{0}", ex.Message), ex);
			}

			_logger.Exit("Session_End");
		}

		/// <summary>
		/// This is true only when the session's LoginClient value, as a string, equals "iPC"
		/// exactly (the comparison is case-sensitive).
		/// </summary>
		bool IsLoginToiPC
		{
			get
			{
				return
					Session["LoginClient"] != null &&
					Session["LoginClient"].ToString() == "iPC";
			}

		}

		// Attributes of all files must be modified to allow deletion
		public static void ClearAttributes(string currentDir)
		{
			// Recurses depth-first, handling subdirectories before this folder's files; only files
			// are reset to Normal, and a path that does not exist is ignored.
			if (System.IO.Directory.Exists(currentDir))
			{
				string[] subDirs = System.IO.Directory.GetDirectories(currentDir);
				foreach (string dir in subDirs)
					ClearAttributes(dir);

				string[] files = System.IO.Directory.GetFiles(currentDir);
				foreach (string file in files)
					System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
			}
		}

		/// <summary>
		/// Each root is deleted independently, because DeleteTempDirectory catches its own errors.
		/// </summary>
		private static void DeleteTempFolders()
		{
			DeleteTempDirectory(FileStorageHelperFunctions.GetPalRootTempDirectory());
			DeleteTempDirectory(PcApiServiceRegistry.Container.Resolve<API.Model.Interfaces.IPcApiFileStorage>().GetPcApiRootTempDirectory());
		}

		private static void DeleteTempDirectory(string dirToDelete)
		{
			try
			{
				if (Directory.Exists(dirToDelete))
				{
					Directory.Delete(dirToDelete, true);
					_logger.Debug(() => string.Format("Temp directory {0} was deleted", dirToDelete));
				}
			}
			catch (Exception ex)
			{
				// Only the last path segment is logged; for example, "C:\temp\pal" is logged as
				// "pal".
				_logger.Error(String.Format("Unable to delete {0} Temp directory", Path.GetFileName(dirToDelete)), ex);
			}
		}

		/// <summary>
		/// Strips the framework version headers from every response.
		/// </summary>
		protected void Application_PreSendRequestHeaders()
		{
			Response.Headers.Remove("X-AspNet-Version");
			Response.Headers.Remove("X-AspNetMvc-Version");
		}

		public void Application_End()
		{
			// Runs only when LogShutdownReason parses as true. It reads the private HttpRuntime
			// fields _theRuntime, _shutDownMessage and _shutDownStack through reflection, and
			// returns silently if the runtime instance is not found.
			if (bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["LogShutdownReason"], out bool shouldLogShutdownReason)
				&& shouldLogShutdownReason)
			{
				var runtime = typeof(System.Web.HttpRuntime).InvokeMember("_theRuntime",
				System.Reflection.BindingFlags.NonPublic |
				System.Reflection.BindingFlags.Static |
				System.Reflection.BindingFlags.GetField,
				null, null, null) as System.Web.HttpRuntime;
				if (runtime == null) return;
				string shutDownMessage = runtime.GetType().InvokeMember("_shutDownMessage",
					System.Reflection.BindingFlags.NonPublic |
					System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.GetField,
					null, runtime, null) as string;

				string shutDownStack = runtime.GetType().InvokeMember("_shutDownStack",
					System.Reflection.BindingFlags.NonPublic |
					System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.GetField,
					null, runtime, null) as string;

				string sEventSource = "DRARORO Performance Center";

				// The event source is created the first time it is needed, and the message is then
				// written to both the Application event log and the logger.
				if (!System.Diagnostics.EventLog.SourceExists(sEventSource)) // Create a new source if the source does not already exist
					System.Diagnostics.EventLog.CreateEventSource(sEventSource, "Application"); // Assign the source to the application event log

				System.Diagnostics.EventLog.WriteEntry(sEventSource, $"Application shutdown \r\n\r\n_shutDownMessage={shutDownMessage}\r\n\r\n_shutDownStack={shutDownStack}", System.Diagnostics.EventLogEntryType.Information);

				_logger.Info($"\r\n\r\n_shutDownMessage={shutDownMessage}\r\n\r\n_shutDownStack={shutDownStack}");
			}
		}


	}
}
