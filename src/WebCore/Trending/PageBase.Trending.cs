namespace IXVEVO.PC.Web.UI.Core
{
	public partial class PageBase
	{
		public string CurrentUserName
		{
			get { return ApplicationContext == null ? null : ApplicationContext.UserName; }
		}
	}
}
