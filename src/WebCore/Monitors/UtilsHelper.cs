using System;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.Utils
{
	public static partial class UtilsHelper
	{
		/// <summary>The load-testing server's address: the server that hosts this site, as the current request reached it.</summary>
		public static string PcServerUri
		{
			get { return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority); }
		}
	}
}
