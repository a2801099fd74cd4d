/*
 * Runs on the first load of a request. It reads Domain, Project and QCSession and always writes an
 * encrypted PcWeb-Login cookie. When the caller is not Chrome and IsCalledFromQC is true, when a
 * required cookie is missing, or when the SSO token fails validation, it also writes the Login,
 * LoginClient, QCSession and LWSSO_COOKIE_KEY cookies. It then redirects to a /Loadtest/pcx route
 * picked from PId and the report or test ids. Both login cookie values are built as delimited
 * strings and encrypted with the shared Cryptography helper, and the server URL inside the Login
 * value comes from the PC server settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.PCServers;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ViewPerspective : PageBase
    {
        /// <summary>
        /// This separator sits between the fields of the PcWeb-Login value built in
        /// CreateLoginCookieValue.
        /// </summary>
        private const string LOGIN_COOKIE_SEPERATOR = "@;@";
        public const string PC_LOGIN_COOKIE_NAME = "PcWeb-Login";
        public const string IPC_LOGIN_COOKIE_NAME = "Login";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string domain = Request["Domain"];
                string project = Request["Project"];
                string session = Request["QCSession"];

                HttpCookie loginCookie = CreateLoginCookie(domain, project);
                Response.Cookies.Add(loginCookie);
                string val = "";
                // Short-circuit order matters here. ContainsAllCookies runs before Validate, so
                // LWSSO_COOKIE_KEY is known to exist before its Value is read. If the first
                // condition is true, neither check runs.
                if (((Page.Request.Browser.Type.ToString().ToLower().IndexOf("chrome") == -1) && (IsCalledFromQC)) ||
                    !ContainsAllCookies() || !SSOWrapper.Instance.Validate(Request.Cookies.Get("LWSSO_COOKIE_KEY").Value, out val))
                {
                    // Only scheme and host are used, so a non-default port in the request URL is
                    // not part of UriPrefix.
                    HttpCookie ipcLoginCookie = CreateIpcLoginCookie(String.Format("{0}://{1}", Request.Url.Scheme, Request.Url.Host), domain, project, session);
                    Response.Cookies.Add(ipcLoginCookie);
                    Response.Cookies.Add(CreateCookie("LoginClient", "iPC"));
                    Response.Cookies.Add(CreateCookie("QCSession", session));
                    // The SSO cookie is rewritten with the current AppContext token.
                    Response.Cookies.Add(CreateCookie("LWSSO_COOKIE_KEY", AppContext.Current.AuthenticationToken));
                }
                var reportType = Request["PId"];
                var id = Request["testID"];
                var startRun = Request["StartRun"];
                var trendReportId = Request["TrendReportId"];
                var palReportId = Request["PALReportId"];
                var urlRedirect = string.Empty;
                // PId "4" or "5" selects report routes. A trend report id wins first, then a PAL
                // id, and otherwise "4" gives Trend and "5" gives PAL.
                if (!string.IsNullOrEmpty(reportType) && (reportType.Equals("4") || reportType.Equals("5")))
                {
                    if (!string.IsNullOrEmpty(trendReportId))
                    {
                        // For TrendReportId "12", the route gets type=1, objectId=12 and the
                        // URL-encoded params {"id":12, "name":"Trend Report (12)"}.
                        urlRedirect = string.Format("/Loadtest/pcx/tabs?type={0}&objectId={1}&params={2}", 1, trendReportId, System.Web.HttpUtility.UrlEncode(string.Format("{{\"id\":{0}, \"name\":\"{1}\"}}", trendReportId, string.Format("Trend Report ({0})", trendReportId))));
                    }
                    else if (!string.IsNullOrEmpty(palReportId))
                    {
                        urlRedirect = "";
                    }
                    else if (reportType.Equals("4"))
                    {
                        urlRedirect = "/Loadtest/pcx/Trend";
                    }
                    else
                    {
                        urlRedirect = "/Loadtest/pcx/PAL";
                    }
                }
                else
                {
                    // For testID "7" and StartRun "true", the route gets type=0, objectId=7 and
                    // params {"testId":7, "startRun":1}. Any other StartRun value, including
                    // "True", gives 0.
                    urlRedirect = string.Format("/Loadtest/pcx/tabs?type={0}&objectId={1}&params={2}", 0, id, System.Web.HttpUtility.UrlEncode(string.Format("{{\"testId\":{0}, \"startRun\":{1}}}", id, ((startRun == "true") ? "1" : "0"))));
                }
                // With endResponse true, the request ends here and nothing after the redirect
                // runs.
                Response.Redirect(urlRedirect, true);
            }

        }

        private HttpCookie CreateLoginCookie(string domain, string project)
        {
            string cookieValue = CreateLoginCookieValue(domain, project);
            // The cookie is HttpOnly, so page script cannot read it, and its path "/" sends it to
            // the whole site.
            HttpCookie cookie = new HttpCookie(PC_LOGIN_COOKIE_NAME, cookieValue)
            {
                HttpOnly = true,
                Path = "/"
            };
            return cookie;
        }

        internal static HttpCookie CreateCookie(string name, string value)
        {
            HttpCookie cookie = new HttpCookie(name, value)
            {
                HttpOnly = true,
                Path = "/"
            };
            return cookie;
        }

        internal static HttpCookie CreateIpcLoginCookie(string UriPrefix, string domain, string project, string qcSessionToken)
        {
            string cookieValue = CreateIPcLoginCookie(UriPrefix, domain, project, qcSessionToken);
            HttpCookie cookie = new HttpCookie(IPC_LOGIN_COOKIE_NAME, cookieValue)
            {
                HttpOnly = true,
                Path = "/"
            };
            return cookie;
        }

        /// <summary>
        /// The payload is key=value pairs joined by "&amp;" in insertion order. A null value
        /// becomes an empty value, as in "Domain=".
        /// </summary>
        internal static string CreateIPcLoginCookie(string UriPrefix, string domain, string project, string qcSessionToken)
        {
            string almUrl = GetAlmUrl();
            NameValueCollection loginColl = new NameValueCollection();
            loginColl.Add("UriPrefix", UriPrefix);
            loginColl.Add("ServerName", almUrl);
            loginColl.Add("LastUserName", AppContext.Current.UserName);
            // A Domain or Project containing "&" or "=" would break the pair format, so it is
            // rejected before any encryption happens.
            if ((domain != null && domain.IndexOfAny(new[] { '&', '=' }) >= 0) || (project != null && project.IndexOfAny(new[] { '&', '=' }) >= 0))
            {
                throw new ArgumentException();
            }
            loginColl.Add("LastDomain", domain);
            loginColl.Add("Domain", domain);
            loginColl.Add("LastProject", project);
            loginColl.Add("QCSession", qcSessionToken);
            loginColl.Add("Project", project);
            loginColl.Add("AutoLastLogin", "0");

            string data = string.Join("&", loginColl.AllKeys.Select(key => key + "=" + loginColl[key]));

            IXVEVO.PC.Common.Security.Cryptography cryptography = new IXVEVO.PC.Common.Security.Cryptography();
            return cryptography.Encrypt(data);
        }

        /// <summary>
        /// Returns null instead of throwing if the server lookup fails. Otherwise the dictionary
        /// always holds the keys internalUrl and externalUrl.
        /// </summary>
        public static Dictionary<string, string> GetAlmConnection()
        {
            IPCServerBL pcServers = BLRegistry.Resolve<IPCServerBL>();
            Dictionary<string, string> response = new Dictionary<string, string>();
            try
            {
                string internalUrl, externalUrl;
                pcServers.GetAlmConnection(out internalUrl, out externalUrl);
                response.Add("internalUrl", internalUrl);
                response.Add("externalUrl", externalUrl);
                return response;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetAlmUrl()
        {
            // Only the internal URL is used, and it becomes ServerName in the Login cookie.
            return GetAlmConnection()["internalUrl"];
        }

        private string CreateLoginCookieValue(string domain, string project)
        {
            try
            {
                IXVEVO.PC.Common.Security.Cryptography cryptography = new IXVEVO.PC.Common.Security.Cryptography();
                // The value is a Guid, the separator, domain, separator, project, separator and a
                // second Guid. The new Guids make every encrypted value different, even for the
                // same domain and project.
                string cookieValue = string.Format("{0}{1}{2}{1}{3}{1}{4}", Guid.NewGuid().ToString(), LOGIN_COOKIE_SEPERATOR, domain, project, Guid.NewGuid().ToString());

                return cryptography.Encrypt(cookieValue);
            }
            catch (Exception)
            {
                // Any failure while building or encrypting surfaces only as
                // InvalidOperationException.
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// All three cookies must exist with non-empty values. The check returns false at the first
        /// one that fails.
        /// </summary>
        private bool ContainsAllCookies()
        {
            HttpCookie IpcLoginCookie = Request.Cookies.Get(IPC_LOGIN_COOKIE_NAME);
            if (IpcLoginCookie == null || String.IsNullOrEmpty(IpcLoginCookie.Value))
            {
                return false;
            }

            HttpCookie qcSessionCookie = Request.Cookies.Get("QCSession");
            if (qcSessionCookie == null || String.IsNullOrEmpty(qcSessionCookie.Value))
            {
                return false;
            }

            HttpCookie ssoCookie = Request.Cookies.Get("LWSSO_COOKIE_KEY");
            if (ssoCookie == null || String.IsNullOrEmpty(ssoCookie.Value))
            {
                return false;
            }
            return true;
        }
    }
}
