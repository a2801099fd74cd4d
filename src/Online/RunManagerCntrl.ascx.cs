/*
 * Drives the run manager's tabbed area, where toolbar tab buttons pick one of four pages in a
 * multipage: graphs, status, transactions or messages. SetPresenters takes one presenter and gives
 * each page's child control its own presenter from it. The chosen tab index is kept on that
 * presenter as ManagerPaneIndex, so toolbar refreshes and first loads can restore it. A tab change
 * refreshes the status data, sends the new tab's filter to the toolbar and to client script, and
 * updates the multipage's panel. The first-load branch of Page_Load reads Presenter, so
 * SetPresenters must run before it.
 */
using System;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Web.UI.Online;
using IXVEVO.PC.Web.UI.UserSite.Online.Dashboard;

namespace IXVEVO.PC.Web.UI.UserSite.Online
{
    public partial class RunManagerCntrl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Page indexes inside RunManagerMultiPage, compared with its SelectedIndex and with the
        /// index sent by the toolbar.
        /// </summary>
        private const int GRAPHS_TAB_VALUE = 0;
        private const int STATUS_TAB_VALUE = 1;
        private const int TRANSACTIONS_TAB_VALUE = 2;
        private const int MESSAGES_TAB_VALUE = 3;

        private IXVEVO.PC.Online.PresentationModel.Presenter.Presenter Presenter { get; set; }

        protected string _runManagerWidth;
        protected string _runManagerHeight;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "RunManagerCntrl.ascx.js", ResolveUrl("~/Online/Dashboard/RunManagerCntrl.ascx.js"));

            if (!IsPostBack)
            {
                // The first load always opens the graphs page, while the toolbar is set to the tab
                // saved on the presenter.
                RunManagerMultiPage.SelectedIndex = GRAPHS_TAB_VALUE;
                this.MainToolBarCntrl.SetSelectedTab(this.Presenter.ManagerPaneIndex);
                UpdateFilter();
            }
        }

        protected void MainToolBarCntrl_TabButtonClick(object sender, IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.TabsButtonsArgs e)
        {

            // The same index goes to both the presenter and the multipage, so GetFilterValue and
            // later toolbar refreshes agree on the current tab.
            this.Presenter.ManagerPaneIndex = RunManagerMultiPage.SelectedIndex = e.SelectedIndex;

            RefreshRunManagerData();
            // The filter is read after SelectedIndex changes, so it belongs to the newly chosen
            // tab.
            UpdateFilter();
            UpdateMultiViewPanel();
        }

        private void UpdateFilter()
        {
            string filter = GetFilterValue();
            this.MainToolBarCntrl.SetFilterValue(filter);

            // JavaScriptStringEncode escapes quotes and backslashes, so a filter such as it's
            // cannot end the single-quoted literal early.
            string script = string.Format("doFilterGraphs('{0}');", HttpUtility.JavaScriptStringEncode(filter));
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), Guid.NewGuid().ToString(), script, true);
        }

        protected void VusersContextMenu_VusersStateChange(object sender, IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.VusersStateArgs e)
        {

            // The vuser operation is applied first, and then the status panel is redrawn to show
            // it.
            RunStatus.ChangeVusersState(e.OperationType, e.VusersNum);
            UpdateMultiViewPanels();
        }

        private void UpdateMultiViewPanels()
        {
            RunStatus.Update();
        }

        private void UpdateMultiViewPanel()
        {
            // tabClickActions is queued as a startup script, so it runs in the browser after the
            // partial update below.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), Guid.NewGuid().ToString(), "tabClickActions();", true);
            MultiViewUpdatePanel.Update();
        }

        public void RefreshRunManagerData()
        {
            RunStatus.RefreshRunStatusData();
        }

        internal void SetPresenters(IXVEVO.PC.Online.PresentationModel.Presenter.Presenter presenter)
        {
            this.Presenter = presenter;            
            RunStatus.Presenter = presenter.GetRunStatusPresenter();
            Graphs.SetPresenters(presenter);
            Transactions.Presenter = presenter.GetTransactionsPresenter();
            OutputMessages.Presenter = presenter.GetOutputSummaryPresenter();
        }

        protected void btnFilter_Click(object sender, EventArgs e)
        {
            this.MainToolBarCntrl.GetFilterValue();
            UpdateMultiViewPanel();
        }

        private string GetFilterValue()
        {
            string filter = string.Empty;
            // The transactions and messages tabs have no filter, and any other index also leaves
            // the filter as an empty string.
            switch (RunManagerMultiPage.SelectedIndex)
            {
                case GRAPHS_TAB_VALUE:
                    filter = this.Presenter.GetGraphsPresenter().GlobalGraphsFilter;
                    break;
                case STATUS_TAB_VALUE:
                    filter = RunStatus.GetFilterValue();
                    break;
                case TRANSACTIONS_TAB_VALUE:
                case MESSAGES_TAB_VALUE:
                    break;
            }
            return filter;
        }

        public void RefreshMainToolbar(bool isStopping, bool isFinished)
        {
            // Stopping takes precedence over finished. When neither is set, only the tab selection
            // and the toolbar panel are refreshed.
            if (isStopping)
            {
                MainToolBarCntrl.HandleStopping();
            }
            else if (isFinished)
            {
                MainToolBarCntrl.HandleFinished();
            }

            RefreshMainToolBarPanel();
        }

        private void RefreshMainToolBarPanel()
        {
            this.MainToolBarCntrl.SetSelectedTab(this.Presenter.ManagerPaneIndex);
            MainToolBarUpdatePanel.Update();
        }

        internal void RefreshRelevantPanels(bool force)
        {
            // On the status tab, the panel is redrawn only when RunStatus reports a new hash code
            // or force is set. On every other tab it is redrawn each time.
            if (this.RunManagerMultiPage.SelectedIndex == STATUS_TAB_VALUE)
            {
                if (RunStatus.IsNewHashCode() || force)
                {
                    UpdateMultiViewPanels();
                }
            }
            else
            {
                UpdateMultiViewPanels();
            }
        }
    }
}
