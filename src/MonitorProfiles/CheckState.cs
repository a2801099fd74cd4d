/*
 * Members are numbered from 1, so default(CheckState) is 0 and matches no member.
 */
namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public enum CheckState
    {
        Checked = 1,
        Indeterminate = 2,
        Unchecked = 3,
        Ignore = 4,
    }
}
