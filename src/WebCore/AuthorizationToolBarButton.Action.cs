namespace IXVEVO.PC.Web.UI.UserSite
{
	public partial class AuthorizationToolBarButton
	{
		/// <summary>The action on Entity that the button does (the monitor profile page names "ModifyRunningLT" on "run" at run time).</summary>
		public string Action { get; set; }
	}
}
