/*
 * Hosts the graphs update panel and reports whether the presenter's selected graph is a dummy.
 * RunViewCntrl.SetPresenters assigns Presenter.
 */
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Web.UI.util;
using IXVEVO.LT.Logger;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace IXVEVO.PC.Web.UI.Online
{
	public class GraphsControl : OnlineViewBaseControl
	{
		protected UpdatePanel GraphsUpdatePanel;
		protected HtmlGenericControl onlineClientGraphs;

		#region Properties

		internal IGraphsPresenter Presenter { get; set; }

		#endregion
		#region Private members
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(GraphsControl));
		#endregion
		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
		}
		#endregion
		#region Methods

		/// <summary>
		/// Returns false when no graph is selected. Presenter must be set, because it is
		/// dereferenced unconditionally.
		/// </summary>
		internal bool IsSelectedGraphDummy()
		{
			bool retVal = false;
			if (Presenter.GetSelectedGraph() != null)
			{
				retVal = Presenter.GetSelectedGraph().IsDummy;
			}

			return retVal;
		}
		#endregion
	}
}
