/*
 * Typed, lazily created accessors over the ASP.NET session for per-user state. This state covers
 * personalization settings kept by entity id, grid settings, tree node containers, presenters, a
 * session id hash, an external id, an anti-forgery token, and cached help and timeslot values.
 * Most getters create and store a value on first read, so later reads in the same session return
 * the same object. Every member goes through HttpContext.Current.Session and needs a request with
 * session state. The user settings switch and the personalization provider are also cached in
 * static fields.
 */
using System;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Security.SSO;
using Telerik.Web.UI;
using System.Data;
using IXVEVO.PC.BL.Workspace;
using System.Web;
using IXVEVO.PC.Topology.Model;
using System.Collections.Generic;
using SysLogManager = IXVEVO.LT.Logger.LTLogger;
using SpecContainer = IXVEVO.PC.BL.Workspace.TimeslotsSpecModelsInWorkspaceContainer;
using IXVEVO.PC.Activation;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Common.Error.APIResponses;
using IXVEVO.PC.LT.Design.Model.Workload;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using IXVEVO.PC.Web.Presentation.Api;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TestsManager = IXVEVO.PC.BL.Test.TestsManager;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.BL.Statistics;
using IXVEVO.PC.LT.Design.Model.Interfaces.PCS;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public static class TypedSession
    {
        private const string USER_SETTINGS_SESSION_KEY      = "USER_SETTINGS_OBJ";
        private const string TIMESLOTS_FIRST_VISIBLE_DAY    = "TimeslotsVisibleDay";
        private const string USER_SETTINGS_PROVIDER_KEY     = "USER_SETTINGS_PROVIDER";
        private const string PRESENTERS_KEY_IN_SESSION      = "DLTPresenter";
        private const string IS_LOCAL_HELP_SESSION          = "IS_LOCAL_HELP";
        private const string X_XSRF_KEY                     = "X-XSRF";
        /// <summary>
        /// Read once from the UserSettingsEnable app setting and cached in _enabled; a missing or
        /// unparsable value means enabled.
        /// </summary>
        private static bool UserSettingsEnable
        {
            get
            {
                if (!_enabled.HasValue)
                {
                    bool value;
                    if (Boolean.TryParse(System.Configuration.ConfigurationManager.AppSettings["UserSettingsEnable"], out value))
                        _enabled = value;
                    else 
                        _enabled = true;
                }

                return _enabled.Value;

            }
        }
        /// <summary>
        /// Holds the parsed switch once read; null until the first read.
        /// </summary>
        private static bool? _enabled;
        private static UserPersonalizationProvider _usProvider;

        #region User Settings
        /// <summary>
        /// The id -1 holds the user's general settings, as the user saved them before the session
        /// began. Ids 0 and above belong to single entities through GetEntitySettings.
        /// </summary>
        public static UserPersonalization UserSettings
        {
            get
            {
                // When UserSettingsEnable is false, UserSettingsMap returns null: the settings start
                // empty and are neither kept nor loaded.
                if (UserSettingsMap == null)
                    return new UserPersonalization(AppContext.Current.UserName, -1);
                if (!UserSettingsMap.ContainsKey(-1))
                {
                    // The new settings are stored in the map before loading, and each Aspects
                    // value is then loaded into that kept instance, so the provider loads once per
                    // session and later reads return the loaded object.
                    UserSettingsMap[-1] = new UserPersonalization(AppContext.Current.UserName, -1);
                    foreach (Aspects aspect in Enum.GetValues(typeof(Aspects)))
                        UsProvider.LoadUserSettings(UserSettingsMap[-1], aspect);
                }

                return UserSettingsMap[-1];
            }

        }

        /// <summary>
        /// Creates the settings for an entity on first use and keeps them for the rest of the
        /// session. Repeat calls return the same instance; when user settings are disabled, each call
        /// returns new empty settings that are not kept.
        /// </summary>
        public static UserPersonalization GetEntitySettings(int id)
        {
            if (UserSettingsMap == null)
                return new UserPersonalization(AppContext.Current.UserName, id);
            if (!UserSettingsMap.ContainsKey(id))
            {
                UserSettingsMap[id] = new UserPersonalization(AppContext.Current.UserName, id);
            }

            return UserSettingsMap[id];
        }

        public static UserPersonalizationProvider UsProvider
        {
            get
            {
                if(_usProvider==null)
                {
                    // The first read takes the provider from the session, or creates one and
                    // stores it there; after that the static field answers without consulting the
                    // session.
                    _usProvider=Session[USER_SETTINGS_PROVIDER_KEY] as UserPersonalizationProvider;
                    if(_usProvider==null)
                    {
                        _usProvider=new UserPersonalizationProvider();
                        Session[USER_SETTINGS_PROVIDER_KEY]=_usProvider;
                    }

                }
                return _usProvider;
            }   
        }

        private static Dictionary<int, UserPersonalization> UserSettingsMap
        {
            get
            {
                // The map is created and stored only when user settings are enabled; otherwise it
                // stays null and callers build settings that are not kept.
                Dictionary<int, UserPersonalization> map = Session[USER_SETTINGS_SESSION_KEY] as Dictionary<int, UserPersonalization>;

                if (map == null)
                {
                    if (UserSettingsEnable)
                    {
                        map = new Dictionary<int, UserPersonalization>();
                        Session[USER_SETTINGS_SESSION_KEY] = map;
                    }
                }

                return map;
            }
        }

        public static GridSettingsSessionPersister UserSiteGridPersonalization
        {
            get
            {
                // Created on first read and kept for the rest of the session.
                GridSettingsSessionPersister gridSettings = Session["GridSettingsSessionPersister"] as GridSettingsSessionPersister;

                if (gridSettings == null)
                {
                    gridSettings = new GridSettingsSessionPersister();
                    Session["GridSettingsSessionPersister"] = gridSettings;
                }
                return gridSettings;
            }
        }

        #endregion User Settings

        private static System.Web.SessionState.HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        #region Tree Nodes - Container per Session for all trees


        /// <summary>
        /// Each tree has its own session slot; the getters return null until a container is set.
        /// </summary>
        public static NodesContainer PALDatasetNodes
        {
            get { return Session["PALDatasetNodes"] as NodesContainer; }
            set { Session["PALDatasetNodes"] = value; }
        }

        public static NodesContainer TestPlanNodes
        {
            get { return Session["TestPlanNodes"] as NodesContainer; }
            set { Session["TestPlanNodes"] = value; }
        }

        public static NodesContainer TestPlanNodesFiltered
        {
            get { return Session["TestPlanNodesFiltered"] as NodesContainer; }
            set { Session["TestPlanNodesFiltered"] = value; }
        }

        public static NodesContainer TimeslotsTestPlanNodes
        {
            get { return Session["TimeslotsTestPlanNodes"] as NodesContainer; }
            set { Session["TimeslotsTestPlanNodes"] = value; }
        }

        public static NodesContainer TestLabNodes
        {
            get { return Session["TestLabNodes"] as NodesContainer; }
            set { Session["TestLabNodes"] = value; }
        }

        public static NodesContainer LoadTestResourcesNodes
        {
            get { return Session["LoadTestResourcesNodes"] as NodesContainer; }
            set { Session["LoadTestResourcesNodes"] = value; }
        }

        public static NodesContainer TopologiesTreeNodes
        {
            get { return Session["TopologiesTreeNodes"] as NodesContainer; }
            set { Session["TopologiesTreeNodes"] = value; }
        }


        #endregion

        public static IStructuralEquatable SessionIdHash
        {
            get
            {
                if (Session["SessionIdHash"] == null)
                {
                    // Take the SHA-256 hash of the session id. This should be a unique value across all sites 
                    // on this server (and probably all servers) and is acceptable cookie data
                    // (unlike the real session ID, which must be kept secret.)
                    byte[] SaltBytes = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(Session.SessionID));
                    Session["SessionIdHash"] = SaltBytes;
                }

                // The hash is stored as a byte array, and the cast exposes it as
                // IStructuralEquatable so callers can compare contents rather than references.
                return Session["SessionIdHash"] as IStructuralEquatable;
            }
        }

        public static string ExternalSessionID
        {
            get
            {
                object val = Session["ExternalSessionID"];
                if(val == null)
                {
                    // Format "N" gives 32 hex digits without hyphens; the id is created once and
                    // reused for the session.
                    Session["ExternalSessionID"] = val = Guid.NewGuid().ToString("N");
                }
                return val.ToString();
            }
        }

        public static string XSFRRandom
        {
            get
            {
                return System.Web.HttpContext.Current.Session[X_XSRF_KEY] as string;
            }
            set
            {
                System.Web.HttpContext.Current.Session[X_XSRF_KEY] = value;
            }
        }

        public static void RefreshXSFRRandom()
        {
            byte[] randomBytes = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomBytes);
            }
            // Four random bytes give an unsigned value that is reduced below 1,000,000,000 and
            // written as uppercase hex. Example: 1,234,567,890 becomes 234,567,890, written
            // "DFB38D2"; the text is at most 8 characters.
            XSFRRandom = ((int)(BitConverter.ToUInt32(randomBytes, 0) % 1000000000)).ToString("X");
        }

        public static DateTime? TimeslotsViewStartDate
        {
            get
            {
                // The session holds a boxed DateTime, which unboxes to DateTime?; the result is
                // null when never set.
                return System.Web.HttpContext.Current.Session[TIMESLOTS_FIRST_VISIBLE_DAY] as DateTime?;

            }
            set
            {
                System.Web.HttpContext.Current.Session[TIMESLOTS_FIRST_VISIBLE_DAY] = value;
            }
        }

        public static IPresenter iPCPresenter
        {
            get
            {
                var obj = Session[iPCPresenterKey] as IPresenter;
                if (obj == null)
                    Session[iPCPresenterKey] = obj = new IXVEVO.PC.Web.Presentation.Impl.Presenter();

                return obj;
            }
        }

        public static string iPCPresenterKey
        {
            // The key joins "IPresenter" with the current domain and project, for example
            // "IPresenter_D1_P1", so each domain and project pair gets its own presenter in the
            // session.
            get { return string.Format("{0}_{1}_{2}", "IPresenter", AppContext.Current.Domain, AppContext.Current.Project); }
        }


        public static Dictionary<int, IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter> DLTPresenters
        {
            get
            {
                // Created empty on first read and kept in the session under "DLTPresenter".
                Dictionary<int, IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter> ladPresenters = Session[PRESENTERS_KEY_IN_SESSION] as Dictionary<int, IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter>;
                if(ladPresenters == null)
                {
                    ladPresenters = new Dictionary<int, IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter>();
                    Session[PRESENTERS_KEY_IN_SESSION] = ladPresenters;
                }

                return ladPresenters;
            }
        }

        public static bool IsLocalHelp
        {
            get
            {
                bool isLocalHelp;
                if (Session[IS_LOCAL_HELP_SESSION] != null)
                {
                    // The cached bool is read back through its text with bool.Parse; the help
                    // service is asked only when the session has no value yet.
                    isLocalHelp = bool.Parse(Session[IS_LOCAL_HELP_SESSION].ToString());
                }
                else
                {
                    isLocalHelp = HelpService.GetIsLocalHelp();
                    Session[IS_LOCAL_HELP_SESSION] = isLocalHelp;
                }
                return isLocalHelp;
            }
        }
    }
}
