using System.Configuration;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>Where the site's help lives.</summary>
	public static partial class HelpService
	{
		/// <summary>True when appSetting "IsLocalHelp" says the help is installed with the site.</summary>
		public static bool GetIsLocalHelp()
		{
			bool isLocal;
			return bool.TryParse(ConfigurationManager.AppSettings["IsLocalHelp"], out isLocal) && isLocal;
		}
	}
}
