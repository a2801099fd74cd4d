/*
 * String constants that monitor-profile code uses as parameter keys: profile and technology
 * identity, platform, unique file ID, selected and available measurements, properties, run ID,
 * version stamp, server name and credentials, monitor info and available hosts. A few entries are
 * not keys at all: an XML file name, an entity key and fixed monitor IDs. Keys are plain strings,
 * so a misspelled literal at a use site still compiles and simply finds nothing.
 */
namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// These are public consts, so their values are copied into referencing assemblies at compile
    /// time; changing one requires rebuilding those assemblies.
    /// </summary>
    public static class Constants
    {
        #region Parameters to uniquely identify a monitor profile

        public const string PROFILE_ID = "ProfileId";
        public const string PROFILE_NAME = "ProfileName";

        #endregion

        #region Parameters to identify the monitor technology type

        public const string TECH_ID = "MonitorTechId";
        public const string TECH_NAME = "MonitorTechName";

        #endregion


        #region Monitor platform type

        public const string PLATFORM = "MonitorPlatform";

        #endregion

        #region Monitor unique file name

        public const string UNIQUE_ID = "MonitorUniqueId";

        #endregion

        #region Selected Measurements

        public const string SELECTED_MEASUREMENTS = "SelectedMeasurementsXML";

        #endregion

        #region Monitor Properties

        public const string MONITOR_PROPERTIES = "MonitorProperties";

        #endregion

        #region Available measurements

        public const string AVAILABLE_MEASUREMENTS = "AvailableMeasurementsXML";

        #endregion

        #region Target runID

        public const string RUN_ID = "RunId";

        #endregion

        #region Stamp version

        public const string VER_STAMP = "ProfileVerStamp";

        #endregion

        #region Server Name

        public const string SERVER_NAME = "MonitorServerName";

        #endregion

        #region User Name
        public const string USER_NAME = "MonitorUserName";
        #endregion

        #region Password

        /// <summary>
        /// Only the key name is fixed here; the value stored under it is supplied at run time.
        /// </summary>
        public const string PASSWORD = "MonitorPassword";

        #endregion

        #region Monitor Inforamation

        public const string MONITOR_INFO = "MonitorInfo";

        #endregion

        #region Host Monitors control ID
        /// <summary>
        /// Numeric IDs are kept as strings, so compare them with string equality; the int 5740
        /// would not equal this constant.
        /// </summary>
        public const string HOST_MONITORS_ID = "5740";
        #endregion

        #region Available Hosts for Monitors
        public const string HOSTS_AVAILABLE = "AvailableHostsForMonitors";
        #endregion

        #region XML source name
        /// <summary>
        /// A file name rather than a parameter key; this class does not say how it resolves to a
        /// path.
        /// </summary>
        public const string XML_SOURCE_NAME = "MonitorControls.xml";
        #endregion

        #region Monitor profile entity
        public const string MONITOR_PROFILE_ENTITY = "MonitorProfileEntity";
        #endregion

        #region Monitor Ids

        /// <summary>
        /// Like HOST_MONITORS_ID, these IDs are strings; parse them before any numeric comparison
        /// or ordering.
        /// </summary>
        public const string NETWORK_DELAY_MONITOR_ID = "5707";

        public const string MONITOR_ID_WINDOWS_RESOURCES = "5705"; 
        public const string MONITOR_ID_SQL_SERVER = "5714";

        public const string NEW_RELIC_MONITOR_ID = "19001"; 
        #endregion
    }
}
