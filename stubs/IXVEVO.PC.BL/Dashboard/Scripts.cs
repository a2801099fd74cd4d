// Stand-in for the server's scripts list presenter: the scripts of Seed/scripts.json (and those uploaded) with their test-plan names and check-out state.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.Presentation.Api
{
	public partial interface IScriptsPresenter
	{
		bool IsBindNeeded();
		/// <summary>The project's scripts, the latest modified first.</summary>
		IList<ScriptListItem> Get();
		ScriptPermissions Permissions { get; }
	}

	/// <summary>A row of the scripts list.</summary>
	public partial class ScriptListItem
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string Protocol { get; set; }
		public DateTime LastModified { get; set; }
		public bool IsCheckedOut { get; set; }
		public bool IsCheckedOutByMe { get; set; }
		public string CheckoutBy { get; set; }
	}

	public partial class ScriptPermissions
	{
		public bool IsAllowUpload
		{
			get { return BL.BLRegistry.Resolve<IAuthorizationManager>().IsActionAllowed("Test", "Create"); }
		}
	}
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
	public partial class ScriptsPresenter
	{
		public bool IsBindNeeded()
		{
			return true;
		}

		public IList<Api.ScriptListItem> Get()
		{
			var me = Security.SSO.AppContext.Current.UserName;
			lock (StandInData.Sync)
				return ScriptData.Data.Scripts.Select(s => new { Script = s, Entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == s.Id) })
					.Where(s => s.Entry != null).OrderByDescending(s => s.Script.LastModified).Select(s =>
					{
						var test = ScriptData.ToTest(s.Entry);
						return new Api.ScriptListItem
						{
							ID = s.Script.Id, Name = test.Name, Protocol = test.ProtocolType, LastModified = s.Script.LastModified,
							IsCheckedOut = test.VcUserName != null, IsCheckedOutByMe = test.VcUserName == me, CheckoutBy = test.VcUserName
						};
					}).ToList();
		}

		public Api.ScriptPermissions Permissions
		{
			get { return new Api.ScriptPermissions(); }
		}
	}
}
