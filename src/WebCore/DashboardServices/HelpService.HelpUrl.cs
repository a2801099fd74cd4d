using System.Configuration;

namespace IXVEVO.PC.Web.UI
{
	public static partial class HelpService
	{
		/// <summary>The help's address: appSetting "HelpUrl", else the help installed with the site.</summary>
		public static string GetHelpUrl()
		{
			return ConfigurationManager.AppSettings["HelpUrl"] ?? "/loadtest/Help/";
		}
	}
}
