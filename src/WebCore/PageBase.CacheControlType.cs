namespace IXVEVO.PC.Web.UI.Core
{
	public partial class PageBase
	{
		/// <summary>The Cache-Control value of file downloads: cached by the browser only, so it can open the file it saved.</summary>
		protected string CacheControlType
		{
			get { return "private"; }
		}
	}
}
