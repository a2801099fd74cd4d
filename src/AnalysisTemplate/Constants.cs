/*
 * Request parameter names, and the three values the action parameter can take, for the
 * analysis-template pages.
 */
namespace IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate
{
    /// <summary>
    /// These are public consts, so their values are copied into calling assemblies at compile time;
    /// changing one means rebuilding those assemblies.
    /// </summary>
    public static class Constants
    {
        #region Request Parameters
        public const string RES_KEY_ID = "resourceId";
        public const string RES_KEY_NAME = "resourceName";
        public const string RES_KEY_ACTION = "action";
        public const string RES_KEY_READONLY = "IsReadOnly";
        public const string RES_KEY_VER_NUM = "VersionNumber";
        public const string RES_KEY_FILE_NAME = "fileName";
        #endregion

        #region Request Parameter Values
        public const string RES_ACTION_VIEW = "view";
        public const string RES_ACTION_RUNTIME = "runtime";
        public const string RES_ACTION_EDIT = "edit";
        #endregion
    }
}
