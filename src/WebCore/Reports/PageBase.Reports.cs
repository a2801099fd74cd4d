namespace IXVEVO.PC.Web.UI.Core
{
	public partial class PageBase
	{
		/// <summary>The signed-in user's name.</summary>
		public string CurrentUserName
		{
			get { return ApplicationContext == null ? null : ApplicationContext.UserName; }
		}
	}
}
