namespace IXVEVO.PC.Web.UI.Personalization
{
	/// <summary>The dashboard's own settings that its script keeps for the user (stored as JSON under "UserPersonalization").</summary>
	public class PersonalizedUserData
	{
		public bool IsAutoRefreshEnabled { get; set; }
		public bool IsMyRunsOnly { get; set; }
		public bool HasAgreedToLicense { get; set; }
	}
}
