/*
 * Two attachment blacklist reasons: Size (0) and Extension (1).
 */
using IXVEVO.PC.Web.UI.UserSite.General;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    internal enum BlacklistReason
    {
        Size,
        Extension
    }
}
