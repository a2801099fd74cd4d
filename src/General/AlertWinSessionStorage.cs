/*
 * Keeps alert-window title and message strings for the user's session inside one dictionary stored
 * under a single session key. The public getters and setters go through GetSessionParam and
 * SetSessionParam, which create that dictionary on first use. ClearSessionParams drops the whole
 * dictionary at once.
 */
using System.Web.SessionState;
using System.Collections.Generic;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
    public class AlertWinSessionStorage
    {
        private const string STORAGE_KEY = "AlertWinStorage";
        private const string ALERT_TITLE = "AlertWinTitle";
        private const string ALERT_MSG = "AlertWinMsg";

        public static string GetAlertTitle(HttpSessionState session)
        {
            return GetSessionParam(session, ALERT_TITLE);
        }

        public static void SetAlertTitle(HttpSessionState session, string title)
        {
            SetSessionParam(session, ALERT_TITLE, title);
        }

        public static string GetAlertMsg(HttpSessionState session)
        {
            return GetSessionParam(session, ALERT_MSG);
        }

        public static void SetAlertMsg(HttpSessionState session, string msg)
        {
            SetSessionParam(session, ALERT_MSG, msg);
        }

        protected static Dictionary<string, object> GetAlertWinSessionStorage(HttpSessionState session)
        {
            // A missing slot, or a slot holding any other type, is replaced with a new empty
            // dictionary. Callers therefore always get a usable dictionary, and any foreign value
            // under this key is discarded.
            if (session[STORAGE_KEY] == null || session[STORAGE_KEY].GetType() != typeof(Dictionary<string, object>))
            {
                session[STORAGE_KEY] = new Dictionary<string, object>();
            }

            return session[STORAGE_KEY] as Dictionary<string, object>;
        }


        public static void SetSessionParam(HttpSessionState session, string paramName, string paramValue)
        {
            // A null or empty value removes the entry instead of storing it, so a later get
            // returns null rather than an empty string.
            if (!string.IsNullOrEmpty(paramValue))
            {
                GetAlertWinSessionStorage(session)[paramName] = paramValue;
            }
            else
            {
                // Checking the raw session slot first avoids creating an empty dictionary only to
                // remove something from it.
                if (session[STORAGE_KEY] != null)
                {
                    RemoveSessionParam(session, paramName);
                }
            }
        }

        public static string GetSessionParam(HttpSessionState session, string paramName)
        {
            if (GetAlertWinSessionStorage(session).ContainsKey(paramName))
            {
                // Returns the stored value's ToString, or null when the name was never set or was
                // cleared.
                return GetAlertWinSessionStorage(session)[paramName].ToString();
            }
            else
            {
                return null;
            }
        }

        public static void RemoveSessionParam(HttpSessionState session, string paramName)
        {
            if (GetAlertWinSessionStorage(session).ContainsKey(paramName))
            {
                GetAlertWinSessionStorage(session).Remove(paramName);
            }
        }

        public static void ClearSessionParams(HttpSessionState session)
        {
            // The next call to any accessor recreates an empty dictionary.
            session.Remove(STORAGE_KEY);
        }
    }
}
