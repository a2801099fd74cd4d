using System.Configuration;

namespace IXVEVO.PC.Web.UI
{
	public static partial class HelpService
	{
		/// <summary>The help center's address: appSetting "HelpCenterUrl", else the help's own address.</summary>
		public static string GetHelpCenterUrl()
		{
			return ConfigurationManager.AppSettings["HelpCenterUrl"] ?? GetHelpUrl();
		}
	}
}
