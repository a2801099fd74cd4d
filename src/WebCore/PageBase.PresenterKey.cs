namespace IXVEVO.PC.Web.UI.Core
{
	public partial class PageBase
	{
		/// <summary>The session key of the dashboard's presenter.</summary>
		public static string iPCPresenterKey
		{
			get { return UserSite.TypedSession.iPCPresenterKey; }
		}
	}
}
