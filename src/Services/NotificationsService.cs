/*
 * Serves script callers that read and change a user's notification selection, personalization
 * settings and dashboard state. Notification IDs are stored as a comma-joined string in the user
 * settings aspect under the PersonalizedNotifications key. The PersonalizedNotifications getter
 * parses that string and also caches the parsed list in session, and GetMyNotifications reads that
 * session copy. The writers reuse the cached list, rewrite the stored string and then save the
 * whole settings object through the settings provider. A per-session counter tracks which
 * notification to hand out next and advances each time one comes back. GetUserData builds one
 * UserData object from session, context, configuration and presenter state.
 */
using IXVEVO.PC.Web.UI.UserSite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using IXVEVO.PC.Security.SSO;
using System.Threading;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.DataProcessor;
using System.Configuration;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Permissions;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI;

namespace Services
{
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class NotificationsService : WebService
    {
        /// <summary>
        /// Serves both as the aspect key in user settings and as the session key for the parsed
        /// list, so the stored string and its cached parse share one name.
        /// </summary>
        private const string NOTIFICATIONS_KEY = "PersonalizedNotifications";

        /// <summary>
        /// Position passed to the presenter when asking for the next notification, kept per session
        /// under "Notification". A missing or non-numeric session value reads as 0, so a new
        /// session starts from the first position.
        /// </summary>
        private static int NotificationIndex
        {
            get
            {
                int index = 0;
                if (HttpContext.Current.Session["Notification"] != null)
                    int.TryParse(HttpContext.Current.Session["Notification"].ToString(), out index);
                return index;
            }
            set
            {
                // Stores the int itself; the getter reads it back through ToString and TryParse.
                HttpContext.Current.Session["Notification"] = value;
            }
        }

        /// <summary>
        /// Reads and parses the stored string again on every access, and always replaces the
        /// session copy with the new list. When nothing is stored it returns, and caches, an empty
        /// list.
        /// </summary>
        public IList<int> PersonalizedNotifications
        {
            get
            {
                IList<int> notifications = new List<int>();

                string userNotifications = TypedSession.UserSettings.GetAspectValue(Aspects.AspectsRegistry, NOTIFICATIONS_KEY);

                if (!string.IsNullOrEmpty(userNotifications))
                {
                    // For a stored "3,7," the split gives "3", "7" and an empty entry. The empty
                    // entry is dropped, so the result is [3, 7]. An entry that is not an integer
                    // makes int.Parse throw.
                    notifications = userNotifications.Split(',').Where(id => !string.IsNullOrEmpty(id)).Select(int.Parse).ToList();
                }

                // GetMyNotifications reads this session entry, not user settings, so it returns
                // only empty data until this getter has run at least once in the session.
                HttpContext.Current.Session[NOTIFICATIONS_KEY] = notifications;
                return notifications;
            }
        }

        /// <summary>
        /// Set user-perosnalized notifications
        /// </summary>
        /// <param name="selectedNotificationsIds">Notifications IDs</param>
        [WebMethod(true)]
        public void SetPersonalizedNotifications(int[] selectedNotificationsIds)
        {
            // The selection replaces what is already stored. An empty array clears the whole
            // list, and a null array throws.
            if (selectedNotificationsIds.Length > 0)
            {
                // The getter's list is the same instance cached in session, so clearing and adding
                // to it also updates the cached copy.
                IList<int> notificationsIds = this.PersonalizedNotifications;
                // Starts from an empty list so the request's IDs become the whole selection. The
                // Contains check below then drops repeats, so [5, 5, 2] is kept as [5, 2].
                notificationsIds.Clear();

                foreach (int notificationId in selectedNotificationsIds)
                {
                    if (!notificationsIds.Contains(notificationId))
                    {
                        notificationsIds.Add(notificationId);
                    }
                }

                // Each ID is followed by a comma, so [5, 2] is stored as "5,2,". The getter
                // discards the empty entry that the trailing comma leaves.
                var sb = new StringBuilder();

                foreach (int id in notificationsIds)
                {
                    sb.Append(id);
                    sb.Append(",");
                }

                string storedValue = sb.ToString();
                TypedSession.UserSettings.SetAspectValue(Aspects.AspectsRegistry, NOTIFICATIONS_KEY, storedValue);
            }
            else
            {
                // Empties the session's cached copy too.
                this.PersonalizedNotifications.Clear();
                TypedSession.UserSettings.SetAspectValue(Aspects.AspectsRegistry, NOTIFICATIONS_KEY, string.Empty);
            }
            // Runs after both branches, so the new aspect value is saved through the settings
            // provider whichever path was taken.
            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
        }

        /// <summary>
        /// Set user-perosnalized notification
        /// </summary>
        /// <param name="notificationId">Notification id</param>
        [WebMethod(true)]
        public void SetPersonalizedNotification(int notificationId)
        {
            // Toggles one ID: an absent ID is appended and a present one is removed. With [3, 7],
            // passing 7 gives [3], stored as "3,", and passing 9 gives [3, 7, 9], stored as
            // "3,7,9,". The list is the instance cached in session, so GetMyNotifications sees the
            // change at once.
            IList<int> notificationsIds = this.PersonalizedNotifications;

            if (!notificationsIds.Contains(notificationId))
            {
                notificationsIds.Add(notificationId);
            }
            else
            {
                notificationsIds.Remove(notificationId);
            }

            var sb = new StringBuilder();

            foreach (int id in notificationsIds)
            {
                sb.Append(id);
                sb.Append(",");
            }

            string storedValue = sb.ToString();
            TypedSession.UserSettings.SetAspectValue(Aspects.AspectsRegistry, NOTIFICATIONS_KEY, storedValue);

            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
        }

        [WebMethod(true)]
        public void SaveUserData(PersonalizedUserData userData)
        {
            // Keeps the settings object as indented JSON under "UserPersonalization", the same
            // aspect that GetUserData deserializes.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(userData, Newtonsoft.Json.Formatting.Indented);
            TypedSession.UserSettings.SetAspectValue(Aspects.AspectsRegistry, "UserPersonalization", json);
            TypedSession.UsProvider.SaveUserSettings(TypedSession.UserSettings);
        }

        [WebMethod(true)]
        public UserData GetUserData()
        {
            var storedTemplates = TypedSession.UserSettings.GetAspectValue(Aspects.AspectsRegistry, "UserTemplates");
            List<iPCTemplate> userTemplates = new List<iPCTemplate>();
            if (!string.IsNullOrEmpty(storedTemplates))
            {
               // Each non-empty comma-separated entry must have the form id|name. For "12|A,15|B,"
               // this yields template 12 named "A" and template 15 named "B", both marked as user
               // templates. The empty entry left by the trailing comma is skipped.
               userTemplates.AddRange(storedTemplates.Split(',').Where(currPerspective => !string.IsNullOrEmpty(currPerspective)).Select(currPerspective => currPerspective.Split('|')).Select(perspectiveDetails => new iPCTemplate { ID = int.Parse(perspectiveDetails[0]), Name = perspectiveDetails[1], IsUserTemplate = true }));
            }

            bool welcomePageFeatureEnabled;
            // A missing or unparseable setting leaves the flag false.
            bool.TryParse(ConfigurationManager.AppSettings["WelcomePageFeatureEnabled"], out welcomePageFeatureEnabled);

            // default settings
            PersonalizedUserData personalizedUserData = new PersonalizedUserData()
            {
                IsAutoRefreshEnabled = false,
                IsMyRunsOnly = true,
                HasAgreedToLicense = false
            };

            string settingsJson = TypedSession.UserSettings.GetAspectValue(Aspects.AspectsRegistry, "UserPersonalization");
            // When a stored value exists, its deserialized object replaces the defaults above as a
            // whole; the two are not merged.
            if (settingsJson != null)
            {
                personalizedUserData = Newtonsoft.Json.JsonConvert.DeserializeObject<PersonalizedUserData>(settingsJson);
            }

            // PersonalizedNotifications comes before NotificationData in this initializer, so the
            // cached list is set even on the first call in a session.
            return new UserData
                       {
                           Project = AppContext.Current.Project,
                           Domain = AppContext.Current.Domain,
                           ALM = AppContext.Current.UriPrefix,
                           SessionToken = AppContext.Current.AuthenticationToken,
                           QCSession = AppContext.Current.SessionToken,
                           Culture = Thread.CurrentThread.CurrentUICulture.ToString(),
                           HelpUrl = HelpService.GetHelpUrl(),
                           HelpCenterUrl = HelpService.GetHelpCenterUrl(),
                           UserName = AppContext.Current.UserName,
                           PersonalizedNotifications = PersonalizedNotifications,
                           NotificationData = this.GetMyNotifications(),
                           Templates = userTemplates,
                           Personalized = personalizedUserData,
                           IsFromCAC = HttpContext.Current.Session["SpecialLogin"] != null && (bool)HttpContext.Current.Session["SpecialLogin"],
                           RunsFilter = TypedSession.iPCPresenter.GetDashboardPresenter().GetFilters("IPC_6", ItemType.LastRunsGrid),
                           TrendFilter = TypedSession.iPCPresenter.GetDashboardPresenter().GetFilters("IPC_4", ItemType.Trend),
                           RunsSelectedColumns = TypedSession.iPCPresenter.GetDashboardPresenter().GetSelectedColumns("IPC_6", ItemType.Run),
                           TrendSelectedColumns = TypedSession.iPCPresenter.GetDashboardPresenter().GetSelectedColumns("IPC_4", ItemType.Trend),
                           HostPermissions = TypedSession.iPCPresenter.GetHostsPresenter().Permissions,
                           WelcomePageFeatureEnabled = welcomePageFeatureEnabled,
                           IsLocalHelp = TypedSession.IsLocalHelp
                       };
        }

        [WebMethod(true)]
        public UserData GetRunsUserData(string context)
        {
            // Refreshes the runs presenter first, so SelectedRunId below reflects the refreshed
            // state. Filters and columns are read for the caller's context key, not the fixed keys
            // that GetUserData uses.
            TypedSession.iPCPresenter.GetRunsPresenter().Refresh();

            // Fills only these members; the other UserData members keep their defaults of null,
            // false or 0.
            return new UserData
            {
                Project = AppContext.Current.Project,
                Domain = AppContext.Current.Domain,
                RunsFilter = TypedSession.iPCPresenter.GetDashboardPresenter().GetFilters(context, ItemType.LastRunsGrid),
                RunsSelectedColumns = TypedSession.iPCPresenter.GetDashboardPresenter().GetSelectedColumns(context, ItemType.Run),
                SelectedRun = TypedSession.iPCPresenter.GetRunsPresenter().SelectedRunId
            };
        }

        [WebMethod(true)]
        public UserData GetTestHistoryUserData(string context)
        {
            // Fills only the project, the domain and the test-history columns for the given
            // context.
            return new UserData
            {
                Project = AppContext.Current.Project,
                Domain = AppContext.Current.Domain,
                TestHistorySelectedColumns = TypedSession.iPCPresenter.GetDashboardPresenter().GetSelectedColumns(context, ItemType.TestHistory)
            };
        }

        [WebMethod(true)]
        public object GetPerspectivesUserData()
        {
            TypedSession.UserSettings.GetAspectValue(Aspects.AspectsRegistry, "UserTemplates");

            // Reads main and custom view filters from the dashboard presenter under their own
            // context keys and returns them as an anonymous object with main and custom members.
            var mainViewFilters = TypedSession.iPCPresenter.GetDashboardPresenter().GetFilters("IPC_8", ItemType.None);
            var customViewFilters = TypedSession.iPCPresenter.GetDashboardPresenter().GetFilters("IPC_9", ItemType.Main, "_Custom");

            return new { main = mainViewFilters, custom = customViewFilters };
        }

        [WebMethod(true)]
        public IXVEVO.PC.Web.Model.Impl.NotificationData AddNotification(string notification)
        {
            // Adds the text under the current user's name, then returns the next notification for
            // this session. That call also advances the session index when a notification comes
            // back.
            NotificationPresenter.AddNotification(notification, AppContext.Current.UserName);
            return this.GetMyNotifications();
        }

        [WebMethod(true)]
        public IXVEVO.PC.Web.Model.Impl.NotificationData GetMyNotifications()
        {
            IList<int> notifications = HttpContext.Current.Session[NOTIFICATIONS_KEY] as IList<int>;

            // No cached list means the PersonalizedNotifications getter has not run in this
            // session. An empty result is returned and the index is left unchanged.
            if (notifications == null)
            {
                return new IXVEVO.PC.Web.Model.Impl.NotificationData
                {
                    LatestNotification = "",
                    Notifications = new List<ITrace>()
                };
            }
            else
            {
                IXVEVO.PC.Web.Model.Impl.NotificationData data = NotificationPresenter.GetMyNextNotification(notifications, NotificationIndex, AppContext.Current.UserName);

                // The index advances only when a notification text was returned. Starting at 0, a
                // call that returns text moves the index to 1, while an empty result asks for the
                // same position again on the next call.
                if (!string.IsNullOrEmpty(data.LatestNotification))
                    NotificationIndex++;

                return data;
            }
        }

        /// <summary>
        /// Looked up from the session presenter on each access rather than stored.
        /// </summary>
        private static INotificationPresenter NotificationPresenter
        {
            get { return TypedSession.iPCPresenter.GetNotificationPresenter(); }
        }

        #region Nested types

        /// <summary>
        /// Result shape for the script-facing methods. Each method fills only the members it needs
        /// and leaves the rest at their defaults.
        /// </summary>
        public class UserData
        {
            public string Project { get; set; }

            public string Domain { get; set; }

            public string SessionToken { get; set; }

            public string QCSession { get; set; }

            public string ALM { get; set; }

            public string Culture { get; set; }

            public string HelpUrl { get; set; }

            public string HelpCenterUrl { get; set; }

            public string UserName { get; set; }

            public bool IsFromCAC { get; set; }

            /// <summary>
            /// In GetUserData this is the same list instance that is cached in session at that
            /// moment.
            /// </summary>
            public IList<int> PersonalizedNotifications { get; set; }

            /// <summary>
            /// GetUserData fills this from GetMyNotifications, so building a UserData there also
            /// advances the session notification index whenever a notification is returned.
            /// </summary>
            public IXVEVO.PC.Web.Model.Impl.NotificationData NotificationData { get; set; }

            public List<iPCTemplate> Templates { get; set; }
            public PersonalizedUserData Personalized { get; set; }
            public Dictionary<string, string> RunsFilter { get; set; }
            public Dictionary<string, string> TrendFilter { get; set; }
            public Dictionary<string, string> MIListenerFilter { get; set; }
            public string[] RunsSelectedColumns { get; set; }
            public string[] MIListenerSelectedColumns { get; set; }
            public string[] TrendSelectedColumns { get; set; }
            public string[] TestHistorySelectedColumns { get; set; }
            public HostPermissions HostPermissions { get; set; }
            /// <summary>
            /// Set only by GetRunsUserData; otherwise it stays 0.
            /// </summary>
            public int SelectedRun { get; set; }
            public bool WelcomePageFeatureEnabled { get; set; }
            public bool IsLocalHelp { get; set; }
        }

        #endregion
    }
}
