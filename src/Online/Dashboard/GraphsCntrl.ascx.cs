/*
 * Wires the online dashboard's run view and graph list to one presenter and refreshes the two
 * together. Page_Load runs on every request and hands the run view to the graph list as its
 * parent. It also publishes the client IDs of the topology sliding pane, the graphs sliding pane
 * and the main splitter as global JavaScript variables.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Online.PresentationModel.Presenter;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public partial class GraphsCntrl : UserControlBase
    {
        public int RunID { get; set; }
        public int TopologyId { get; set; }

        private static IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(GraphsCntrl));

        protected void Page_Load(object sender, EventArgs e)
        {
            //Register client ids para trabajar con javascript
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var RadSlidingPaneTopologyId = '" + RadSlidingPaneTopology.ClientID + "';", true);
            // Each block gets a fresh GUID key, so no registration collapses into another with the
            // same key.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var RadSlidingPaneGraphsTreeId = '" + RadSlidingPane2.ClientID + "';", true);
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var graphsMainSplitterId = '" + graphsMainSplitter.ClientID + "';", true);
            // There is no postback check, so the parent link is set again on every request.
            GraphList.OnlineViewParent = RunView;
        }

        public void SetPresenters(Presenter presenter)
        {
            _logger.Entry("SetPresenters");
            GraphList.Presenter = presenter.GetGraphListPresenter();
            RunView.SetPresenters(presenter);

            _logger.Exit("SetPresenters");
        }

        public void RefreshGraphsData()
        {
            _logger.Entry("RefreshRunScreenData");

            // The run view is refreshed before the graph list.
            RunView.RefreshOnlineData();
            GraphList.RefreshGraphListData();

            _logger.Exit("RefreshRunScreenData");
        }
    }
}
