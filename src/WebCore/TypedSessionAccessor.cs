using System;
using System.Collections;
using System.Collections.Generic;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>
	/// The static TypedSession as an object: pages and controls read it through their own
	/// "TypedSession" member, which hides the static class inside them.
	/// </summary>
	public sealed class TypedSessionAccessor
	{
		public static readonly TypedSessionAccessor Instance = new TypedSessionAccessor();

		private TypedSessionAccessor()
		{
		}

		public UserPersonalization UserSettings
		{
			get { return UserSite.TypedSession.UserSettings; }
		}

		public UserPersonalizationProvider UsProvider
		{
			get { return UserSite.TypedSession.UsProvider; }
		}

		public GridSettingsSessionPersister UserSiteGridPersonalization
		{
			get { return UserSite.TypedSession.UserSiteGridPersonalization; }
		}

		public NodesContainer PALDatasetNodes
		{
			get { return UserSite.TypedSession.PALDatasetNodes; }
			set { UserSite.TypedSession.PALDatasetNodes = value; }
		}

		public NodesContainer TestPlanNodes
		{
			get { return UserSite.TypedSession.TestPlanNodes; }
			set { UserSite.TypedSession.TestPlanNodes = value; }
		}

		public NodesContainer TestPlanNodesFiltered
		{
			get { return UserSite.TypedSession.TestPlanNodesFiltered; }
			set { UserSite.TypedSession.TestPlanNodesFiltered = value; }
		}

		public NodesContainer TimeslotsTestPlanNodes
		{
			get { return UserSite.TypedSession.TimeslotsTestPlanNodes; }
			set { UserSite.TypedSession.TimeslotsTestPlanNodes = value; }
		}

		public NodesContainer TestLabNodes
		{
			get { return UserSite.TypedSession.TestLabNodes; }
			set { UserSite.TypedSession.TestLabNodes = value; }
		}

		public NodesContainer LoadTestResourcesNodes
		{
			get { return UserSite.TypedSession.LoadTestResourcesNodes; }
			set { UserSite.TypedSession.LoadTestResourcesNodes = value; }
		}

		public NodesContainer TopologiesTreeNodes
		{
			get { return UserSite.TypedSession.TopologiesTreeNodes; }
			set { UserSite.TypedSession.TopologiesTreeNodes = value; }
		}

		public IStructuralEquatable SessionIdHash
		{
			get { return UserSite.TypedSession.SessionIdHash; }
		}

		public string ExternalSessionID
		{
			get { return UserSite.TypedSession.ExternalSessionID; }
		}

		public string XSFRRandom
		{
			get { return UserSite.TypedSession.XSFRRandom; }
			set { UserSite.TypedSession.XSFRRandom = value; }
		}

		public DateTime? TimeslotsViewStartDate
		{
			get { return UserSite.TypedSession.TimeslotsViewStartDate; }
			set { UserSite.TypedSession.TimeslotsViewStartDate = value; }
		}

		public IPresenter iPCPresenter
		{
			get { return UserSite.TypedSession.iPCPresenter; }
		}

		public Dictionary<int, IXVEVO.PC.LT.Design.Presentation.Workload.Impl.Presenter> DLTPresenters
		{
			get { return UserSite.TypedSession.DLTPresenters; }
		}

		public bool IsLocalHelp
		{
			get { return UserSite.TypedSession.IsLocalHelp; }
		}

		public UserPersonalization GetEntitySettings(int id)
		{
			return UserSite.TypedSession.GetEntitySettings(id);
		}

		public void RefreshXSFRRandom()
		{
			UserSite.TypedSession.RefreshXSFRRandom();
		}
	}
}
