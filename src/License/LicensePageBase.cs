/*
 * Base page for license pages that keeps one LicensePresenter per session under the Session key
 * Presenter and creates it on a first, non-postback request when none exists. It also supplies the
 * request culture name and maps failed LicenseStatus values to resource message keys.
 * ValidateLicenseStatus turns such a key into a client script that opens the alert window;
 * statuses without a key produce nothing.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Licenses.Model.Api;
using IXVEVO.PC.Licenses.Presenters;
using System;
using System.Resources;
using System.Threading;

namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public class LicensePageBase : PageBase
    {
        /// <summary>
        /// Client script template; {0} is the message resource key passed to the alert page in its
        /// query string.
        /// </summary>
        private const string JS_ALERT_MESSAGE = "wopenModal('../General/AlertWin.aspx?MessageKey={0}', 'AlertWin', 360, 10)";
        private LicensePresenter _presenter;

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            // Only first GET requests create a presenter; a postback whose session has lost it
            // leaves Presenter null.
            if (!IsPostBack && Presenter == null)
            {
                Presenter = new LicensePresenter();
            }
        }

        protected LicensePresenter Presenter
        {
            get
            {
                // The session is read once per request and cached in the field; the setter writes
                // both so they stay in step.
                if (_presenter == null)
                {
                    _presenter = Session["Presenter"] as LicensePresenter;
                }

                return _presenter;
            }
            set
            {
                Session["Presenter"] = _presenter = value;
            }
        }

        protected string ClientLocale
        {
            get
            {
                // Prefers the UI culture and falls back to the thread culture.
                if (Thread.CurrentThread.CurrentUICulture != null)
                {
                    return Thread.CurrentThread.CurrentUICulture.ToString();
                }

                return Thread.CurrentThread.CurrentCulture.ToString();
            }
        }

        /// <summary>
        /// Success, Warning and any status not listed return null, which ValidateLicenseStatus
        /// treats as nothing to show.
        /// </summary>
        protected string GetStatusMessageId(LicenseStatus status)
        {
            string statusMessageId = null;
            switch (status)
            {
                case LicenseStatus.Invalid:
                    statusMessageId = "LicenseInvalidMessage";
                    break;
                case LicenseStatus.Expired:
                    statusMessageId = "LicenseExpiredMessage";
                    break;
                case LicenseStatus.NotPermittedLicenseContent:
                    statusMessageId = "LicenseIsNotPermittedMessage";
                    break;
                case LicenseStatus.LicenseAlreadyExists:
                    statusMessageId = "LicenseAlreadyExistMessage";
                    break;
                case LicenseStatus.VUDSBeforePC:
                    statusMessageId = "LicenseVUDSBeforePCMessage";
                    break;
            }

            return statusMessageId;
        }

        protected void ValidateLicenseStatus(LicenseStatus status)
        {
            string statusMessageId = GetStatusMessageId(status);
            if (statusMessageId != null)
            {
                // A new key per call also means ScriptManager does not drop a second alert
                // registered with the same type and key in one request.
                string js = string.Format(JS_ALERT_MESSAGE, statusMessageId);
                // Use guid to avoid caching
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), js, true);
            }
        }
    }
}
