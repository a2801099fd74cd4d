namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	/// <summary>The buttons of the test list's toolbar, in the toolbar's order.</summary>
	public enum TestCommands
	{
		AgiledDesigner,
		Run,
		CreateNew,
		Edit,
		Assign,
		ViewVersion,
		Rename,
		Remove,
		SelectTestSet
	}

	/// <summary>The buttons of the scripts list's toolbar, in the toolbar's order.</summary>
	public enum ScriptCommands
	{
		Upload
	}

	/// <summary>The perspectives the test list sizes itself for.</summary>
	public enum TemplatesEnum
	{
		TestManagement = 1,
		TestLab = 2,
		Timeslots = 3,
		LinkTest = 1000
	}

	/// <summary>The views that other views refresh, by item type id.</summary>
	public enum Parts
	{
		TEST_DETAILS = (int)IXVEVO.PC.Web.Presentation.Layout.ItemType.TestSet
	}
}
