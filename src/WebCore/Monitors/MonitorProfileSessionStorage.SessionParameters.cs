namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
	public partial class MonitorProfileSessionStorage
	{
		/// <summary>Names of session params that are written under the enum member's name.</summary>
		public enum SessionParameters
		{
			MonitorTechId,
			IsDirty
		}
	}
}
