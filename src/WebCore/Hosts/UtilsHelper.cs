using System.Configuration;

namespace IXVEVO.PC.Web.UI.UserSite.Utils
{
	public static class UtilsHelper
	{
		/// <summary>The address of the load-testing server that the site's proxies call (appSetting "PcServerUri").</summary>
		public static string PcServerUri
		{
			get { return ConfigurationManager.AppSettings["PcServerUri"] ?? "http://localhost/"; }
		}
	}
}
