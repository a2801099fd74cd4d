/*
 * Shared string constants for the load-test management pages: a general post-run-action key and
 * labels for enforcement, result collation and none.
 */
namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class Constants
    {
        public const string GENERAL_POST_RUN_ACTION = "General:PostRunAction";
        public const string NO_ENFORCEMENT = "No Enforcement";
        public const string GENERAL = "General";
        public const string COLLATE_RESULTS = "Collate results";
        public const string DO_NOT_COLLATE_RESULTS = "Do not collate results";
        public const string COLLATE_AND_ANALYZE_RESULTS = "Collate and analyse results";
        public const string NONE = "None";
    }


}
