using System.Collections.Generic;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// MonitorCenter storage for all sessions parameters.
    /// </summary>
    public partial class MonitorProfileSessionStorage
    {
        /// <summary>
        /// All session params share one dictionary stored under this session key, so ClearSessionParams
        /// removes every one of them in a single call.
        /// </summary>
        private const string STORAGE_KEY = "MPSessionStorage";

        /// <summary>
        /// Session key under which the monitor to copy is kept for the current user.
        /// </summary>
        private const string MONITOR_TO_COPY_KEY = "MPMonitorToCopy";

        #region Methods

        /// <summary>
        /// Gets the parametes stored in the session.
        /// </summary>
        public static MonitorProfileEditInfo GetMonitorInfo(System.Web.SessionState.HttpSessionState session)
        {
            // GetMPSessionStorage creates an empty dictionary when none exists, so even a read
            // leaves a storage entry in the session.
            if (GetMPSessionStorage(session).ContainsKey("MonitorInfo"))
            {
                object val = GetMPSessionStorage(session)["MonitorInfo"];
                // A value of any other type under this key reads as null, the same as an absent
                // one.
                if (val is MonitorProfileEditInfo)
                {
                    return (MonitorProfileEditInfo)val;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets or sets the monitor to copy.
        /// </summary>
        /// <value>The monitor to copy.</value>
        public static Monitor MonitorToCopy
        {
            // Kept in the current request's user session, so each session has its own value.
            get
            {
                return System.Web.HttpContext.Current.Session[MONITOR_TO_COPY_KEY] as Monitor;
            }
            set
            {
                System.Web.HttpContext.Current.Session[MONITOR_TO_COPY_KEY] = value;
            }
        }

        /// <summary>
        /// Sets the params in session.
        /// </summary>
        public static void SetMonitorInfo(System.Web.SessionState.HttpSessionState session, MonitorProfileEditInfo monitorInfo)
        {
            // Null removes the entry instead of storing null. When no storage exists yet, removal
            // is skipped so that clearing does not create an empty dictionary.
            if (monitorInfo != null)
            {
                GetMPSessionStorage(session)["MonitorInfo"] = monitorInfo;
            }
            else if (session[STORAGE_KEY] != null)
            {
                RemoveSessionParam(session, "MonitorInfo");
            }
        }

        /// <summary>
        /// Gets the MC SessionStorage instance from the session.
        /// If not available, the method will create a new storage.
        /// </summary>
        /// <returns></returns>
        protected static Dictionary<string, object> GetMPSessionStorage(System.Web.SessionState.HttpSessionState session)
        {
            // Anything else stored under this key, of a different type, is replaced by a fresh
            // empty dictionary and lost.
            if (session[STORAGE_KEY] == null || session[STORAGE_KEY].GetType() !=
                typeof(Dictionary<string, object>))
            {
                session[STORAGE_KEY] = new Dictionary<string, object>();
            }

            return session[STORAGE_KEY] as Dictionary<string, object>;
        }

        /// <summary>
        /// Sets the session param.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="paramValue">The param value.</param>
        public static void SetSessionParam(System.Web.SessionState.HttpSessionState session, string paramName, string paramValue)
        {
            // A null or empty value removes the param, so GetSessionParam returns null for it,
            // never an empty string.
            if (!string.IsNullOrEmpty(paramValue))
            {
                GetMPSessionStorage(session)[paramName] = paramValue;
            }
            else if (session[STORAGE_KEY] != null)
            {
                RemoveSessionParam(session, paramName);
            }
        }

        /// <summary>
        /// Returns the session param with the given name.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        /// <returns></returns>
        public static string GetSessionParam(System.Web.SessionState.HttpSessionState session, string paramName)
        {
            if (GetMPSessionStorage(session).ContainsKey(paramName))
            {
                // Returns ToString of whatever is stored, so non-string entries such as
                // MonitorInfo give their type's text rather than null.
                return GetMPSessionStorage(session)[paramName].ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets session params to be the request params with the specified names.
        /// </summary>
        /// <param name="paramNames">The param names.</param>
        public static void SetSessionParamsFromRequest(System.Web.SessionState.HttpSessionState session, System.Web.HttpRequest request, params string[] paramNames)
        {
            for (int i = 0; i < paramNames.Length; i++)
            {
                SetSessionParamFromRequest(session, request, paramNames[i]);
            }
        }

        /// <summary>
        /// Sets a session param to be the request param with the specified name.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        public static void SetSessionParamFromRequest(System.Web.SessionState.HttpSessionState session, System.Web.HttpRequest request, string paramName)
        {
            // A missing or empty request value leaves the existing session value in place rather
            // than clearing it.
            if (!string.IsNullOrEmpty(request[paramName]))
            {
                SetSessionParam(session, paramName, request[paramName]);
            }
        }

        /// <summary>
        /// Removes a param from session storage.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        public static void RemoveSessionParam(System.Web.SessionState.HttpSessionState session, string paramName)
        {
            if (GetMPSessionStorage(session).ContainsKey(paramName))
            {
                GetMPSessionStorage(session).Remove(paramName);
            }
        }

        /// <summary>
        /// Clears all Params set in session storage.
        /// </summary>
        public static void ClearSessionParams(System.Web.SessionState.HttpSessionState session)
        {
            // The next access through GetMPSessionStorage recreates an empty storage.
            session.Remove(STORAGE_KEY);
        }

        /// <summary>
        /// Gets a list of all session storage params names.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetSessionParamKeys(System.Web.SessionState.HttpSessionState session)
        {
            // Returns a copy, so callers can remove params while looping over these keys.
            return new List<string>(GetMPSessionStorage(session).Keys);
        }

        #endregion
    }
}
