/*
 * Gives online view controls a reference to the RunViewCntrl hosting them.
 */
namespace IXVEVO.PC.Web.UI.Online
{
	public class OnlineViewBaseControl : UserControlBase
	{
		public RunViewCntrl OnlineViewParent { get; set; }
	}
}
