// Stand-in for the server's single sign-on: every new session is signed in as the domain, project and user that web.config appSettings name (SSO.Domain, SSO.Project, SSO.User).
using System;
using System.Configuration;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;

namespace IXVEVO.PC.Security.SSO
{
    [Serializable]
    public partial class AppContext
    {
        [ThreadStatic]
        private static AppContext _threadContext;
        private const string ItemsKey = "SSO.AppContext";

        public Guid ContextId { get; set; }
        public string Domain { get; set; }
        public string Project { get; set; }
        public string UserName { get; set; }
        public string SessionToken { get; set; }
        public string AuthenticationToken { get; set; }
        public string UriPrefix { get; set; }

        /// <summary>The context of the request being served (or of the thread, outside a request).</summary>
        public static AppContext Current
        {
            get
            {
                var http = HttpContext.Current;
                return http != null ? http.Items[ItemsKey] as AppContext ?? _threadContext : _threadContext;
            }
            set
            {
                var http = HttpContext.Current;
                if (http != null)
                    http.Items[ItemsKey] = value;
                else
                    _threadContext = value;
            }
        }

        internal AppContext Clone()
        {
            return (AppContext)MemberwiseClone();
        }

        /// <summary>Without the setting, the server is this machine at the address the site is reached at.</summary>
        private static string ServerAddress()
        {
            var request = HttpContext.Current == null ? null : HttpContext.Current.Request;
            return request == null ? string.Empty : request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
        }

        internal static AppContext SignIn()
        {
            var settings = ConfigurationManager.AppSettings;
            var userName = settings["SSO.User"] ?? "sa";
            return new AppContext
            {
                ContextId = Guid.NewGuid(),
                Domain = settings["SSO.Domain"] ?? "DEFAULT",
                Project = settings["SSO.Project"] ?? "Project1",
                UserName = userName,
                SessionToken = Guid.NewGuid().ToString("N"),
                // The sign-on token (the LWSSO cookie's value), which SSOWrapper validates.
                AuthenticationToken = SSOWrapper.Instance.CreateToken(SSOWrapper.Integration.PCSUserSite, userName),
                UriPrefix = settings["SSO.UriPrefix"] ?? ServerAddress()
            };
        }
    }

    /// <summary>
    /// Signs each request in: the session keeps its AppContext under "AppContext"; a new session gets a new one.
    /// </summary>
    public partial class SSOHttpModule : IHttpModule
    {
        private const string SessionKey = "AppContext";

        public void Init(HttpApplication app)
        {
            app.AuthenticateRequest += (s, e) =>
            {
                var context = ((HttpApplication)s).Context;
                var appContext = AppContext.SignIn();
                AppContext.Current = appContext;
                context.User = new GenericPrincipal(new GenericIdentity(appContext.UserName, "SSO"), new string[0]);
            };
            app.PostAcquireRequestState += (s, e) =>
            {
                var session = ((HttpApplication)s).Context.Session;
                if (session == null)
                    return;
                var kept = session[SessionKey] as AppContext;
                if (kept == null)
                    session[SessionKey] = kept = AppContext.Current;
                AppContext.Current = kept;
            };
        }

        public void Dispose()
        {
        }

        /// <summary>The context that sign-on gave this request, or null when it is not signed in.</summary>
        public static AppContext GetAppContext(HttpContext context)
        {
            return context == null ? null : AppContext.Current;
        }
    }
}

namespace IXVEVO.PC.Security.SSO.Interfaces
{
    /// <summary>Marks HTTP handlers of the server's REST API that need a signed-in caller.</summary>
    public partial interface IAuthenticationRequiredForPcApi
    {
    }
}
