/*
 * Builds the error page from the exception stored in session state. Page_Load walks that exception
 * and each inner exception, and the exception's type picks the title, icon and message. Stack
 * traces and the context id go into a collapsible details list. After the walk, a not-found
 * exception anywhere in the chain overrides the rest, and the page then builds the admin mailto
 * link and data-binds. The exception is copied into ViewState on first read, so the send-log
 * postback reports the same exception.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.BL.RemoteExceptions.Exceptions;
using IXVEVO.PC.DAL;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.Security.SSO;
using System.Reflection;
using System.Diagnostics;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Web.UI.Mail;
using System.Net.NetworkInformation;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public partial class ErrorPage : PageBase
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Login));
		/// <summary>
		/// Set during the walk when any level is an EntityNotFoundException, and checked only after
		/// the walk ends.
		/// </summary>
		bool _noEntityExceptionThrown = false;
		private string _msg = null;
		protected string MailTo;

		#region Protected Fields

		protected string Message
		{
			get
			{
				// The session message is read on first access only and cached in _msg, so later
				// calls in the same request keep it even though the session entry has been
				// cleared. A missing entry gives an empty string.
				if(_msg == null)
				{
					_msg = (Session["ErrorMessage"] ?? string.Empty).ToString();
					// Clearing the entry means a later error page will not show this message
					// again.
					Session["ErrorMessage"] = null;
				}

				return HttpUtility.HtmlEncode(_msg);
			}
		}

		#endregion

		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
            try
			{
                CleanAjaxTemplate template;
                template = this.Master as CleanAjaxTemplate;

                if(template != null)
                {
                    template.LoaderDisabled = true;
                }

                // Runs before the page is built, so a request with no usable context can be sent
                // to logout whatever the exception is.
                LogoutInCaseNoContext();

				CollapsiblePanelProject.Enabled = false;
				Panel1.Visible = false;

				// Each level of the chain can change the title and icon and add its own message
				// and details, so a nested exception contributes once per level.
				for (Exception ex = Exception; ex != null; ex = ex.InnerException)
				{
					if (ex is DALException)
					{
						// Sets the text rather than adding to it. When Message is empty, this
						// exception's own message is then appended after the translated text.
						errorMessage.Text = Translate("messageOne");
					}
					else if (ex is EntityNotFoundException)
					{
						_noEntityExceptionThrown = true;
					}
					else if (ex is UserNotInProjectException)
					{
						PCTitle.Text = Translate("accessForbidden");
						EnableWarningMode();
					}
					else if (ex is System.Security.Authentication.AuthenticationException)
					{
						PCTitle.Text = Translate("authentication");
						EnableWarningMode();
						// ex now refers to the new exception, so its translated message is what
						// gets appended below, and the walk goes on from that exception's
						// InnerException.
						ex = new AuthenticationException(Translate("authenticationErrorMessage"));
					}


					// A message left in session suppresses the exception messages. Otherwise each
					// level's encoded message is appended with no separator.
					if (string.IsNullOrEmpty(Message))
					{
						errorMessage.Text += HttpUtility.HtmlEncode(ex.Message);
					}

					// A missing setting counts as "false", and the comparison ignores case.
					var value = ConfigurationManager.AppSettings["ShowFullError"] ?? "false";
					if (value.ToLower() == "true" && !string.IsNullOrEmpty(ex.StackTrace))
					{
						CollapsiblePanelProject.Enabled = true;
						Panel1.Visible = true;

						BulletedListDetailes.Items.Add(ex.StackTrace);
					}

					// This is inside the loop, so a chain of three exceptions adds three identical
					// context lines.
					if (ApplicationContext != null && ApplicationContext.ContextId != Guid.Empty)
					{
						CollapsiblePanelProject.Enabled = true;
						Panel1.Visible = true;
						BulletedListDetailes.Items.Add(String.Format(Translate("useCaseContext"),
							ApplicationContext.ContextId));

					}
				}

				// Runs after the walk, so it replaces any title or message set by the DAL or
				// access branches and hides the details.
				if (_noEntityExceptionThrown)
				{
					PCTitle.Text = Translate("Note");
					errorMessage.Text = Properties.Resources.ItemNotFound;
					EnableWarningMode();
					DisableExceptionsDetails();
				}

				UpdateAdminMailtoList();
				// Runs after UpdateAdminMailtoList, so MailTo already holds its value for any
				// binding expression that reads it.
				DataBind();
			}
			catch (Exception ex)
			{
				// A failure while building the page is only logged, and the page renders with
				// whatever was set before the failure.
				_logger.Error(ex);
			}
		}

		#endregion

        #region Helpers
        private void LogoutInCaseNoContext()
        {
			_logger.Entry("LogoutInCaseNoContext");
			// Any missing context, domain, project or session token counts as having no context.
			if (ApplicationContext == null || string.IsNullOrEmpty(ApplicationContext.Domain) || string.IsNullOrEmpty(ApplicationContext.Project) || string.IsNullOrEmpty(ApplicationContext.SessionToken))
			{
				if (IsLoginToiPC)
				{
					PageHeaderManager.RegisterJavascriptInclude(this, "Logout.js", ResolveUrl("~/JS/Logout.js"));
					_logger.Info(string.Format("Request redirected to: {0}", FormsAuthentication.LoginUrl));
					// The client script sends the user to the forms login URL with logout=1 added.
					string script = string.Format("logoutUser('{0}?logout=1');\n", FormsAuthentication.LoginUrl);
					// A new GUID key on each call keeps ScriptManager from treating this block as
					// already registered.
					ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
				}
			}
			_logger.Exit("LogoutInCaseNoContext");
		}

		/// <summary>
		/// Mails the version, the exception message and the stack trace under a new GUID. With no
		/// exception stored, both text parts are sent as empty strings. It then shows a
		/// confirmation alert.
		/// </summary>
		protected void linkSendLog_Click(object sender, EventArgs e)
		{
			string error = string.Empty;
			string stackTrace = string.Empty;
			Exception exception = Exception;

			var mailService = new MailService();

			if (exception != null)
			{
				error = string.Format("Version :{0} , Error: {1} ", BuildInfo, exception.Message);
				stackTrace = exception.StackTrace;
			}
            mailService.Send(Guid.NewGuid().ToString(), error, stackTrace);
			string script = string.Format("alert('{0}');", Translate("REPORT_SENT"));
			ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);
		}
		#endregion

		#region PrivFields

		private Exception Exception
		{
			get
			{
				Exception ex;
				// On a postback, the copy saved in ViewState is used even if Session["Error"] has
				// changed since.
				if (ViewState["Exception"] != null)
				{
					ex = ViewState["Exception"] as Exception;
				}
				else
				{
					ex = HttpContext.Current.Session["Error"] as Exception;
					ViewState["Exception"] = ex;
				}
				return ex;
			}
		}

		private void UpdateAdminMailtoList()
		{
			if (ApplicationContext != null)
			{
				string exMessage = string.Empty;

				if (Exception != null)
				{
					exMessage = HttpUtility.UrlEncode(Exception.Message);
				}

                // The message is URL-encoded so it can go safely into the mailto body parameter.
                MailTo = String.Format("{0}?subject=Performance Center fatal error report. Date:{1}&body={2}", MailService.AdminEmails, DateTime.Now.ToShortDateString(), exMessage);


                if (!MailService.IsSMTPServerDefined)
				{
					// The client handler returns false, which cancels the postback, so no send is
					// attempted when no SMTP server is defined.
					linkSendLog.OnClientClick = string.Format("alert('{0}');return false;", Translate("SMTP_ERROR"));
				}
			}
			else
			{
                // Without an application context the contact links are hidden and MailTo stays
                // null.
                contactLinks.Visible = false;
			}
		}

		private void EnableWarningMode()
		{
			imgError.ImageUrl = @"~/Images/OneVoice/big_indicators_blu.png";
		}
		#endregion

		/// <summary>
		/// Returns the product version of the executing assembly's file, or an empty string if
		/// reading it throws.
		/// </summary>
		private string BuildInfo
		{
			get
			{
				string buildInfo = string.Empty;
				try
				{
					return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
				}
				catch (Exception)
				{
				}
				return buildInfo;
			}
		}

        private void DisableExceptionsDetails()
        {
            contactLinks.Visible = false;
            lblShowErrorInfo.Visible = false;
            Panel2.Visible = false;
        }
    }
}
