using System;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
	/// <summary>
	/// The production-analysis plan of the home screen: the project's data sets and their folders
	/// (the generic data-set tree, whose nodes load through LoadPALDatasetsNodes), as high as the
	/// home screen's view.
	/// </summary>
	public class PALPlanTree : System.Web.UI.UserControl
	{
		protected HtmlGenericControl divPlanTree;
		protected PALDataSetsGenericTree PALDataSetsTreeControl;

		/// <summary>The height the hosting view gives the tree, in pixels (0: the tree's own).</summary>
		public int ExternalViewHeight { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (ExternalViewHeight > 0)
				divPlanTree.Style["height"] = ExternalViewHeight + "px";
		}
	}
}
