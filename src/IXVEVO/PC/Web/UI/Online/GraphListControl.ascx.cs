/*
 * Code-behind for the graph list control. It forwards refreshes and graph selection to its
 * IGraphListPresenter, which must be assigned before the refresh or click paths run. A click
 * selects the graph named by the link's ID, unless that graph is already visible, and then calls a
 * client-side function with the selected graph's title.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.util;

namespace IXVEVO.PC.Web.UI.Online
{
	public class GraphListControl : OnlineViewBaseControl
	{
		#region Properties

		internal IGraphListPresenter Presenter { get; set; }

		#endregion
		#region Private members
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(GraphListControl));
		#endregion
		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Logs and rethrows, so the caller receives the original exception. The Exit entry is not
		/// logged on failure.
		/// </summary>
		internal void RefreshGraphListData()
		{
			_logger.Entry("RefreshGraphListData");
			try
			{
				Presenter.RefreshGraphListData();
			}
			catch (Exception ex)
			{
				_logger.Error("RefreshGraphListData", ex);
				throw;
			}
			_logger.Exit("RefreshGraphListData");
		}

		protected void lnkGraph_Click(object sender, EventArgs e)
		{
			_logger.Entry("lnkGraph_Click");
			// Senders that are not a LinkButton are ignored and only the exit is logged.
			var lnkGraph = sender as LinkButton;
			if (lnkGraph != null)
			{
				// A graph that is already visible is not reselected, but the client script still
				// runs with the current selection's title.
				if (!Presenter.IsInVisibleGraphs(lnkGraph.ID))
				{
					Presenter.SelectGraph(lnkGraph.ID);
				}

				// JavaScriptStringEncode escapes quotes and backslashes, so a title like a"b
				// becomes a\"b and stays inside the double-quoted argument.
				var script = string.Format("AfterGraphSelectionChanged(\"{0}\")", HttpUtility.JavaScriptStringEncode(Presenter.GetSelectedGraph().Title));
				// A new Guid key on each click keeps ScriptManager from discarding the block as a
				// duplicate of an earlier registration.
				ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(), script, true);
			}

			_logger.Exit("lnkGraph_Click");
		}

		#endregion
		#region UI Properties

		protected void Page_PreRender(object sender, EventArgs e)
		{
		}

		protected void Page_Unload(object sender, EventArgs e)
		{
			_logger.Entry("Page_Unload");
			// A missing presenter is logged as an error, and the method returns without the Exit
			// log.
			if (Presenter == null)
			{
				string errMsg = "GraphList presenter is null!";
				_logger.Error(errMsg);
				return;
			}

			_logger.Exit("Page_Unload");
		}

		#endregion


	}
}
