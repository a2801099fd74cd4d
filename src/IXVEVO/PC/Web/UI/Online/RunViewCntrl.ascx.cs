/*
 * Top-level run view control. SetPresenters must be called before Page_Load, because Page_Load
 * uses both presenters and Graphs.Presenter. On first load it checks the load test name and, if
 * the run has not finished, refreshes the online data. On postback it freezes the data once the
 * run has finished. _isRunActive is recomputed on every load, and Page_PreRender uses it later in
 * the same request to tell the browser when the run has ended.
 */
using System;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.util;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace IXVEVO.PC.Web.UI.Online
{
	public class RunViewCntrl : System.Web.UI.UserControl
	{
		private IRunViewPresenter _presenter;
		private IMainPresenter _mainPresenter;
		private bool _isRunActive;

		protected RadSplitter RadSplitter1;
		protected RadPane paneGraphs;
		protected GraphsControl Graphs;

		#region Protected members

		protected bool _freezeData;
		protected bool _onlineWasInFreeze;
		protected string _loadTestName;

		public int LegendRowHeight { get { return 24; } }

		/// <summary>
		/// FreezeUpdate and _freezeData are the same state. On the first load of a finished run it
		/// is never assigned and keeps its default of false.
		/// </summary>
		internal bool FreezeUpdate { get { return _freezeData; } set { _freezeData = value; } }
		internal bool OnlineWasInFreeze { get { return _onlineWasInFreeze; } set { _onlineWasInFreeze = value; } }

		#endregion
		#region Private members

		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunViewCntrl));

		#endregion
		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
			_logger.Entry("Page_Load");
			_logger.Debug("IsPostBack=" + IsPostBack);
			try
			{
				// Runs on every request, postbacks included, before any presenter use.
				PageHeaderManager.RegisterStylesheetLink(this.Page, "RunView.css", ResolveUrl("~/Online/View/RunView.css"),true);
				PageHeaderManager.RegisterJavascriptInclude(this.Page, "RunViewCntrl.ascx.js", ResolveUrl("~/Online/View/RunViewCntrl.ascx.js"));

				// Graphs gets its parent reference on every load, before any refresh can reach it.
				SetOnlineViewParent(this);

				if (!IsPostBack)
				{
					_logger.Debug("Not a PostBack");
					UpdateLoadTestName(_presenter.LoadTestId);

					// Only a run that has not finished refreshes its data on first load.
					_isRunActive = !_mainPresenter.IsFinishedState;

					if (_isRunActive)
					{
						FreezeUpdate = false;
						RefreshOnlineData();
					}

				}
				else
				{
					// On postback the data freezes once the run has finished.
					_isRunActive = !_mainPresenter.IsFinishedState;
					_freezeData = !_isRunActive;
				}

				if (_presenter.IsMainPresenter)
				{
					Page.Title = _presenter.LoadTestName;
				}

				// Records the freeze state as it stands at the end of this load.
				_onlineWasInFreeze = FreezeUpdate;
			}

			catch (Exception ex)
			{
				_logger.Error("Falied init main online form", ex);
				throw;
			}
			_logger.Exit("Page_Load");
		}

		/// <summary>
		/// Must run before Page_Load. It also wires the graphs control's presenter, which
		/// IsSelectedGraphDummy relies on.
		/// </summary>
		internal void SetPresenters(IXVEVO.PC.Online.PresentationModel.Presenter.Presenter presenter)
		{
			_logger.Entry("SetPresenters");
			_presenter = presenter.GetRunViewPresenter();
			_mainPresenter = presenter.GetMainPresenter();

			Graphs.Presenter = presenter.GetGraphsPresenter();
			_logger.Exit("SetPresenters");
		}
		#endregion
		#region Methods

		private void SetOnlineViewParent(RunViewCntrl runViewCntrl)
		{
			_logger.Entry("SetOnlineViewParent");
			Graphs.OnlineViewParent = this;
			_logger.Exit("SetOnlineViewParent");
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_logger.Entry("Page_PreRender");
			if (_isRunActive)
			{
				_logger.Debug("Run is active");
			}
			else
			{
				_logger.Debug("Run is inactive");
				_logger.Debug("Stop auto refresh timer");
				_logger.Debug("Disable online for inactive run");
				// Registers a startup call to runEnded() in the browser. A fresh Guid key keeps
				// ScriptManager from dropping it as a duplicate.
				ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), "runEnded();", true);
			}
			_logger.Exit("Page_PreRender");
		}

		/// <summary>
		/// Graphs.Presenter must already be set, because IsSelectedGraphDummy dereferences it.
		/// </summary>
		public void RefreshOnlineData()
		{
			_logger.Entry("RefreshOnlineData");
			if (!Graphs.IsSelectedGraphDummy())
			{
				_presenter.RefreshOnlineData();
			}
			else
			{
				_presenter.RefreshOnlineData();
			}
			_logger.Exit("RefreshOnlineData");
		}

		private void UpdateLoadTestName(int loadTestID)
		{
			_logger.Entry("UpdateLoadTestName");
			// TopologyId is set to "-1" only for the main presenter when no load test name is set.
			if (_presenter.IsMainPresenter && _presenter.LoadTestName == "")
			{
				_presenter.TopologyId = "-1";
				_logger.Debug("LoadtestID = " + loadTestID + ", LoadTestName = " + _presenter.LoadTestName);
			}
			_logger.Exit("UpdateLoadTestName");
		}
		#endregion
	}

}
