/*
 * Runs a two-step sign-in page for a load-testing web application, though Page_Load first calls
 * Response.Redirect to /loadtest/PCX/login with endResponse true, which ends the response before
 * the setup after it. Step one, Authenticate, checks a user name and password, or a certificate or
 * SiteMinder header read by CACSupport, through a lazily created LoginPresenter, then fills the
 * domain and project lists. Step two, LogUser, logs into the chosen domain and project, sets the
 * forms-authentication cookie, writes an encrypted "Login" cookie and hands off to client script.
 * The decrypted cookie is held in _loginCookie so that InitSettingsFromCookie, LoadUserDomains and
 * LoadUserProjects can preselect the values from the last successful login.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.LTOM.Model.Model.Security;
using IXVEVO.PC.Web.Presentation.Impl;
using CheckBoxHPX = IXVEVO.PC.Web.UI.UserSite.General.CheckBoxHPX;
using Cryptography = IXVEVO.PC.Common.Security.Cryptography;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
    public class Login : UserSettingsPageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Login));
        private const string LAST_LOGIN_KEY = "LastLogin";
        private const string PREVIOUS_LOGIN_KEY = "previousLogin";
        /// <summary>
        /// Holds this request's decrypted "Login" cookie, or the raw one if decryption throws; its
        /// sub-keys are the ones LogUser writes, such as LastDomain and LastProject.
        /// </summary>
        private HttpCookie _loginCookie;
        private LoginPresenter _presenter;

        protected UpdatePanel UpdatePanelLogin;
        protected TextBox txtUserName;
        protected TextBox txtPassword;
        protected CheckBoxHPX cbAutoLogin;
        protected Button btnAuthenticate;
        protected Label lblAuthenticateError;
        protected DropDownList ddDomains;
        protected DropDownList ddProjects;
        protected Button btnLogin;
        protected Telerik.Web.UI.RadSplitter mainSplitter;
        protected Telerik.Web.UI.RadPane LoginUpperPane;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowQCServer;
        protected Label lblQCServer;
        protected TextBox txtQCServer;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected HiddenField hidBackPage;
        protected HiddenField hidTimezoneDiff;

        /// <summary>
        /// Both getter and setter pass through GetValidBackPage, so a stored or posted absolute URL
        /// is always replaced by "/loadtest/".
        /// </summary>
        private string BackPage
        {
            get
            {
                return GetValidBackPage(hidBackPage.Value);
            }
            set
            {
                hidBackPage.Value = GetValidBackPage(value);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("/loadtest/PCX/login", true);
            CurrentMaster.AutoCompleteForm = "off";
            IsSecuredPage = false;
            cbAutoLogin.SetCheckBoxLabel(Translate("cbAutoLastLoginResource1"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadComboBox), Skins.Black);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadWindow), Skins.Black);

            PageHeaderManager.RegisterJavascriptInclude(this, "Login.ascx.js", ResolveUrl("~/General/Login.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Logout.js", ResolveUrl("~/JS/Logout.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "login_hp.css", ResolveUrl("~/General/login_hp.css"), true);

            CurrentMaster.Body.Attributes["onload"] = "javascript:windowOnLoad();";
            txtUserName.Attributes.Add("onKeyDown", "javascript:disableLoginParts();");
            txtPassword.Attributes.Add("onKeyDown", "javascript:disableLoginParts();");

            // The cookie value is one encrypted "key=value&key=value" string, so it is decrypted
            // into a new HttpCookie whose Values, and so its indexer, parse those pairs.
            _loginCookie = Request.Cookies["Login"];
            if (_loginCookie != null)
            {
                try
                {
                    var crypto = new Cryptography();
                    _loginCookie = new HttpCookie("Login", crypto.Decrypt(_loginCookie.Value));
                }
                catch (Exception)
                {
                    // The cookie is encrypted but the value is tampered, 
                    // so we get a bad Udata error.
                    _loginCookie = Request.Cookies["Login"];
                }
            }
            else
            {
                _loginCookie = new HttpCookie("Login");
            }

            if (!IsPostBack)
            {
                if (Request.QueryString["logout"] != null)
                {
                    // Before sign-out, every workload design that a presenter in this session has
                    // locked is unlocked by its dictionary key, so it is not left locked after the
                    // session is abandoned.
                    var pRunPresenters = (System.Collections.Generic.Dictionary<int, LT.Design.Presentation.Workload.Impl.Presenter>)Session["DLTPresenter"];
                    if (pRunPresenters != null)
                    {
                        foreach (var p in pRunPresenters)
                        {
                            if (p.Value.GetWorkloadPresenter().IsLocked)
                            {
                                LT.Design.Presentation.Workload.Impl.Presenter.UnlockDesignLoadTest(p.Key);
                            }
                        }
                    }
                    FormsAuthentication.SignOut();
                    Session.Abandon();
                }
                ShowLoginSessionTimeoutMessage();

                InitSettingsFromCookie();
                DisableProjectsAndDomains();
            }

            rowQCServer.Visible = Presenter.IsMultiLabProject;

            // CACSupport returns true whenever the setting is enabled, even if the header is
            // missing, so certificate-only mode returns here and skips SiteMinder and the timezone
            // step.
            if (CACSupport("CAConly", "CACHeader", "CERT"))
                return;

            CACSupport("SiteMinderOnly", "SiteMinderHeader", "SM_USER");

            if (!string.IsNullOrEmpty(hidTimezoneDiff.Value))
            {
                // The hidden field holds the offset in hours as a decimal, converted to whole
                // minutes; for example "-5.5" gives -330 minutes, stored for later pages as a
                // TimeSpan.
                var timeZone = new TimeSpan(0, (int)(double.Parse(hidTimezoneDiff.Value) * 60), 0);
                Session.Add("TimeZoneUtcOffset", timeZone);
            }
        }

        /// <summary>
        /// The setting is matched as "true" in any letter case, and a missing setting counts as
        /// false. The header name falls back to defaultHeader, and a header that is present goes to
        /// Authenticate as an external login with an empty user name.
        /// </summary>
        private bool CACSupport(string settingName, string headerSettingName, string defaultHeader)
        {
            if ((ConfigurationManager.AppSettings[settingName] ?? "false").ToLower() == "true")
            {
                string headerName = ConfigurationManager.AppSettings[headerSettingName] ?? defaultHeader;

                string sHeader = Request.Headers[headerName];
                if (sHeader != null)
                {
                    Authenticate("", null, sHeader, headerName);
                }
                return true;
            }
            return false;
        }

        private void ShowLoginSessionTimeoutMessage()
        {
            if (Request["LoginSessionTimeout"] == "1")
            {
                string msg = string.Format("{0}<br><br>{1}", Translate("logOutMessage"), Translate("loginAgain"));
                RadWindowManager1.RadAlert(msg, 330, 160, Translate("Note"), string.Empty, "../images/status_warning.png");

                Session.Abandon();
            }
        }

        /// <summary>
        /// Runs only on the first GET. It prefills the form from _loginCookie, and when auto-login
        /// was on it seeds each dropdown with one item, the last domain and project, so LogUser can
        /// use them without reloading the lists.
        /// </summary>
        private void InitSettingsFromCookie()
        {

            // The "back" query value wins over "ReturnUrl"; either is decoded and then checked by
            // the BackPage setter.
            BackPage = Server.UrlDecode(Request.QueryString["back"] ?? Request.QueryString["ReturnUrl"]); //load back page request from header

            var serverBl = BLRegistry.Resolve<IServerBL>();
            var serverSettings = serverBl.GetServerSettings();
            string hpxUrl = serverSettings.QCUrl;

            // This is the first use of Presenter on a first load, so the presenter is built from
            // the server text box before this method assigns it at its end.
            if (!string.IsNullOrEmpty(_loginCookie["UriPrefix"]) && Presenter.IsMultiLabProject)
            {
                hpxUrl = _loginCookie["UriPrefix"];
            }

            if (!string.IsNullOrEmpty(_loginCookie["LastUserName"]))
            {
                txtUserName.Text = _loginCookie["LastUserName"];
            }

            // Any stored value other than empty or "0" turns auto-login on, matching the "1"/"0"
            // that LogUser writes.
            if (!string.IsNullOrEmpty(_loginCookie["AutoLastLogin"]) &&
                _loginCookie["AutoLastLogin"] != "0")
            {
                cbAutoLogin.SetCheckBoxState(true);

                if (!string.IsNullOrEmpty(_loginCookie["LastDomain"]))
                {
                    ddDomains.Items.Add(new ListItem(_loginCookie["LastDomain"],
                        _loginCookie["LastDomain"]));
                }

                if (!string.IsNullOrEmpty(_loginCookie["LastProject"]))
                {
                    ddProjects.Items.Add(new ListItem(_loginCookie["LastProject"],
                        _loginCookie["LastProject"]));
                }
            }

            // Auto-login cannot be chosen unless the cookie holds both a last domain and a last
            // project.
            if (string.IsNullOrEmpty(_loginCookie["LastDomain"]) ||
                string.IsNullOrEmpty(_loginCookie["LastProject"]))
            {
                cbAutoLogin.DisableCheckBox();
            }
            txtQCServer.Text = hpxUrl;
        }

        protected void btnAuthenticate_Click(object sender, EventArgs e)
        {
            LoginResult result = Authenticate(txtUserName.Text, txtPassword.Text);
            if (cbAutoLogin.GetCheckBoxState() && result == LoginResult.Success)
            {
                LogUser();
            }
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            LogUser();
        }

        /// <summary>
        /// A null headerValue selects password login; any other value selects external header
        /// login, and a successful header login is marked in Session["SpecialLogin"]. Exceptions
        /// are logged and reported as LoginResult.Failed, so callers never see them.
        /// </summary>
        private LoginResult Authenticate(string userName, string password, string headerValue = null, string headerName = null)
        {
            LoginResult result;

            try
            {
                if (headerValue == null)
                {
                    result = Presenter.Authenticate(userName, password);

                }
                else
                {
                    result = Presenter.AuthenticateExternalMode(headerValue, headerName);
                }

                if (result == LoginResult.Success)
                {
                    if (headerName != null)
                    {
                        Session["SpecialLogin"] = true;
                    }
                    lblAuthenticateError.CssClass = lblAuthenticateError.CssClass.Replace(" DisplayBlock", "");

                    this.txtUserName.Text = Security.SSO.AppContext.Current.UserName;

                    // Lists are reloaded only when empty or when a different user than the one
                    // last authenticated in ViewState signs in. On a first authentication after
                    // the cookie seeded one domain, ViewState has no user, so the seeded values
                    // are kept.
                    if (ddDomains.Items.Count == 0 || (ViewState["LastUserName"] != null && ViewState["LastUserName"].ToString() != Security.SSO.AppContext.Current.UserName))
                    {
                        LoadUserDomains(Security.SSO.AppContext.Current.UserName);
                        LoadUserProjects(ddDomains.SelectedValue);
                    }

                    this.ViewState["LastUserName"] = Security.SSO.AppContext.Current.UserName;

                    ddProjects.Enabled = btnLogin.Enabled = ddDomains.Enabled = true;
                    // Set as a client attribute, so the button looks disabled in the browser,
                    // while its server-side Enabled value is left as it was.
                    btnAuthenticate.Attributes["disabled"] = "true";
                }
                else
                {
                    ShowErrorMessage(Presenter.GetLoginResultMessage(result));
                    DisableProjectsAndDomains();
                }
            }
            catch (Exception er)
            {
                _logger.Error(er);
                ShowErrorMessage(string.Format(Translate("loginError")));
                DisableProjectsAndDomains();
                result = LoginResult.Failed;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the domain list from the presenter in the order it returns and selects the
        /// cookie's last domain when it appears. If it is absent, DropDownList.SelectedValue falls
        /// back to the first item, which LoadUserProjects then receives.
        /// </summary>
        private void LoadUserDomains(string userName)
        {

            var domains = Presenter.GetDomains(userName);

            ddDomains.Items.Clear();

            string currentDomain = String.Empty;

            if (!String.IsNullOrEmpty(_loginCookie["LastDomain"]))
            {
                currentDomain = _loginCookie["LastDomain"];
            }

            foreach (var domain in domains)
            {

                var item = new ListItem(domain, domain);
                ddDomains.Items.Add(item);

                if (item.Value == currentDomain)
                {
                    ddDomains.SelectedValue = currentDomain;
                }
            }

        }

        /// <summary>
        /// An empty domain leaves the project list empty. Otherwise projects are sorted with the
        /// default string ordering and the cookie's last project is selected when it is present.
        /// </summary>
        private void LoadUserProjects(string selectedDomain)
        {
            ddProjects.Items.Clear();

            if (!string.IsNullOrEmpty(selectedDomain))
            {

                var list = Presenter.GetProjects(selectedDomain).OrderBy(a => a);


                string currentProj = String.Empty;

                if (!String.IsNullOrEmpty(_loginCookie["LastProject"]))
                {
                    currentProj = _loginCookie["LastProject"];
                }


                foreach (var item in list)
                {
                    var listItem = new ListItem(item, item);
                    ddProjects.Items.Add(listItem);


                    if (listItem.Value == currentProj)
                    {
                        ddProjects.SelectedValue = currentProj;
                    }
                }
            }
        }

        protected void Domains_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadUserProjects(ddDomains.SelectedItem.Value);
        }

        /// <summary>
        /// Does nothing, and shows no message, unless both a domain and a project are selected; a
        /// failed presenter login only shows the presenter's message.
        /// </summary>
        private void LogUser()
        {
            if (!string.IsNullOrEmpty(ddDomains.SelectedValue) &&
                !string.IsNullOrEmpty(ddProjects.SelectedValue))
            {
                LoginResult result = Presenter.Login(ddDomains.SelectedValue, ddProjects.SelectedValue);

                if (result == LoginResult.Success)
                {
                    // The second argument makes the forms-authentication ticket persistent rather
                    // than lasting only for the browser session.
                    FormsAuthentication.SetAuthCookie(txtUserName.Text, true);

                    var loginColl = new NameValueCollection();

                    loginColl.Add("UriPrefix", txtQCServer.Text);

                    loginColl.Add("LastUserName", txtUserName.Text);
                    loginColl.Add("LastDomain", ddDomains.SelectedValue);
                    loginColl.Add("LastProject", ddProjects.SelectedValue);

                    string autoLogin = (cbAutoLogin.GetCheckBoxState()) ? "1" : "0";
                    loginColl.Add("AutoLastLogin", autoLogin);
                    _loginCookie.Values.Clear();

                    // The pairs are joined unencoded in insertion order, for example
                    // "UriPrefix=x&LastUserName=u&LastDomain=d&LastProject=p&AutoLastLogin=1", the
                    // format Page_Load parses after decrypting.
                    string loggedInData = string.Join("&", loginColl.AllKeys.Select(key => key + "=" + loginColl[key]));
                    var crypto = new Cryptography();
                    _loginCookie.Value = crypto.Encrypt(loggedInData);
                    // The login cookie lasts 14 days and is hidden from script, while the
                    // "LoginClient" cookie below has no expiry and so lasts only for the browser
                    // session.
                    _loginCookie.Expires = DateTime.Now.AddDays(14);
                    _loginCookie.HttpOnly = true;
                    Response.Cookies.Add(_loginCookie);

                    Response.Cookies.Add(new HttpCookie("LoginClient", "iPC"));
                    Session["LoginClient"] = "iPC";

                    SetLastLoginTime();

                    var mainWindowName = string.Format("iPCMainWindow_{0}_{1}", CurrentDomainName, CurrentProjectName);
                    // Both values are escaped for single-quoted JavaScript literals; the window
                    // name combines the current domain and project, so each pair gets its own main
                    // window name.
                    var scriptValidation = string.Format("LoginValidation('{0}','{1}');", HttpUtility.JavaScriptStringEncode(BackPage), HttpUtility.JavaScriptStringEncode(mainWindowName));

                    // A new GUID key each time keeps ScriptManager from dropping the block as a
                    // duplicate of one already registered.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), scriptValidation, true);

                    lblAuthenticateError.CssClass = lblAuthenticateError.CssClass.Replace(" DisplayBlock", "");
                }
                else
                {
                    ShowErrorMessage(Presenter.GetLoginResultMessage(result));
                }
            }
        }

        private void ShowErrorMessage(string errMessage)
        {
            lblAuthenticateError.Text = errMessage;
            // Each call appends the class again; the success paths remove every " DisplayBlock"
            // occurrence with Replace, which hides the label.
            lblAuthenticateError.CssClass += " DisplayBlock";
        }

        private static string GetValidBackPage(string value)
        {
            Uri uri;
            return !string.IsNullOrEmpty(value) && !Uri.TryCreate(value, UriKind.Absolute, out uri)
                    ? value //relative url: it's okay.
                    : "/loadtest/";
        }

        private void DisableProjectsAndDomains()
        {
            ddProjects.Enabled = btnLogin.Enabled = ddDomains.Enabled = false;
        }

        /// <summary>
        /// Created once per request from txtQCServer.Text at the first access; later changes to
        /// that text box in the same request do not reach it.
        /// </summary>
        private LoginPresenter Presenter
        {
            get
            {
                if (_presenter == null)
                    _presenter = new LoginPresenter(txtQCServer.Text);

                return _presenter;
            }
        }

        /// <summary>
        /// Moves the stored "previousLogin" time into "LastLogin", then stores the current time as
        /// "previousLogin". On a first login nothing is stored, so both hold the current time; on
        /// later logins LastLogin shows when the previous login happened.
        /// </summary>
        private void SetLastLoginTime()
        {
            LoadUserSettings(Web.UI.Personalization.Aspects.LabUserSettings);

            string sLastLogin = UserSettings.GetAspectValue(Web.UI.Personalization.Aspects.LabUserSettings, PREVIOUS_LOGIN_KEY);
            if (string.IsNullOrEmpty(sLastLogin))
                sLastLogin = DateTime.Now.ToString();

            UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.LabUserSettings, LAST_LOGIN_KEY, sLastLogin);

            UserSettings.SetAspectValue(Web.UI.Personalization.Aspects.LabUserSettings, PREVIOUS_LOGIN_KEY, DateTime.Now.ToString());
            SaveUserSettings();
        }
    }
}
