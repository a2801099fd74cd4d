// The legacy virtual-hosts page imports IXVEVO.PC.Web.UI.UserSite.API, which holds nothing it uses; built into the site's assembly, that namespace would hide IXVEVO.PC.API from the site's code inside IXVEVO.PC.Web.UI.UserSite (Global.asax.cs names API.Common).
namespace IXVEVO.PC.Web.UI.UserSite.API { internal static class NamespaceAnchor { } }
