/*
 * Sets a Telerik toolbar item's image address for the designer pages.
 */
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
	public partial class ManageLoadTestBase
	{
		protected void SetImage(RadToolBarItem item, string imageUrl)
		{
			item.ImageUrl = imageUrl;
		}
	}
}
