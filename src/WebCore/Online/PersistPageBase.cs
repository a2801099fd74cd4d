using System;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>
	/// A page that keeps its settings in the user's settings of an entity (EntityID; the user's
	/// general settings when the aspect is global): the page's aspect is loaded before the page
	/// loads and saved when the request ends.
	/// </summary>
	public abstract class PersistPageBase : UserSettingsPageBase
	{
		protected abstract Aspects PageAspect { get; }

		protected virtual bool IsGlobalAspect
		{
			get { return true; }
		}

		/// <summary>The entity whose settings the page keeps (-1: none).</summary>
		public virtual int EntityID
		{
			get { return -1; }
		}

		/// <summary>True when the page's personalization is the same for every user.</summary>
		public virtual bool IsGlobalPersonaliztion
		{
			get { return false; }
		}

		public UserPersonalization EntitySettings
		{
			get { return IsGlobalAspect ? TypedSession.UserSettings : TypedSession.GetEntitySettings(EntityID); }
		}

		protected override void OnLoad(EventArgs e)
		{
			TypedSession.UsProvider.LoadUserSettings(EntitySettings, PageAspect);
			base.OnLoad(e);
		}

		/// <summary>Saves the settings the request changed.</summary>
		protected override void OnUnload(EventArgs e)
		{
			TypedSession.UsProvider.SaveUserSettings(EntitySettings);
			base.OnUnload(e);
		}
	}
}
