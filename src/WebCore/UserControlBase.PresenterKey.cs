namespace IXVEVO.PC.Web.UI
{
	public partial class UserControlBase
	{
		/// <summary>The session key of the dashboard's presenter.</summary>
		public static string iPCPresenterKey
		{
			get { return UserSite.TypedSession.iPCPresenterKey; }
		}
	}
}
