using System.Web.UI;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.UserControls
{
	/// <summary>The site's tab strip: a tab strip control whose tabs the page sets as a whole.</summary>
	public class TabStrip : Control, INamingContainer
	{
		private RadTabStrip _tabStrip;

		public RadTabStrip CurrTabStrip
		{
			get
			{
				EnsureChildControls();
				return _tabStrip;
			}
		}

		/// <summary>Replaces the tabs.</summary>
		public RadTab[] Tabs
		{
			set
			{
				CurrTabStrip.Tabs.Clear();
				foreach (var tab in value)
					CurrTabStrip.Tabs.Add(tab);
			}
		}

		public int SelectedIndex
		{
			get { return CurrTabStrip.SelectedIndex; }
			set { CurrTabStrip.SelectedIndex = value; }
		}

		protected override void CreateChildControls()
		{
			_tabStrip = new RadTabStrip { ID = "tabStrip" };
			Controls.Add(_tabStrip);
		}
	}
}
