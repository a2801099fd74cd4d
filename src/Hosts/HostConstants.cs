/*
 * Fixed string values for host installation sources, the cloud source and the no-listener
 * integration type; callers compare against them as exact strings.
 */
namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    internal static class HostConstants
    {
        #region swi internal source value
        /// <summary>
        /// The value has two spaces between its words, so any exact comparison against it must keep
        /// both.
        /// </summary>
        public const string HOST_WINDOWS_INSTALLATION="Windows  Host";
        public const string LG_SA_WINDOWS_INSTALLATION="Windows Standalone LG";
        public const string HOST_UNIX_OS="Unix Load Generator";
        #endregion swi internal source value

        #region cloud host types
        public const string CLOUD_LG_SOURCE_VALUE="Cloud";
        #endregion cloud host types

        #region Integration Type
        public const string NO_MI_LISTENER_VALUE="None";
        #endregion Integration Type
    }
}
