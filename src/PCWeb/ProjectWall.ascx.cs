/*
 * Hosts the project wall tabs and pages, including the discussions and documents controls. On each
 * render it turns the auto-refresh timer on only while the selected tab's value is "Discussions".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;
using IXVEVO.PC.Activation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class ProjectWall : iPCViewControl
    {
        protected RadTabStrip ProjectWallTabStrip;
        protected RadMultiPage ProjectWallMultiPage;
        protected RadPageView PageViewProduction;
        protected ProjectWallDiscussions Discussions;
        protected Telerik.Web.UI.RadPageView PageViewRunResults;
        protected ProjectWallDocuments WallDocuments;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.Timer tmrWallAutoRefresh;

        #region Events
        public void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdateWallAutoRefreshState();
        }
        #endregion

        private void UpdateWallAutoRefreshState()
        {
            // This runs in PreRender, after postback events may have changed the selected tab, so
            // the timer follows the tab that will be shown.
            tmrWallAutoRefresh.Enabled = (ProjectWallTabStrip.SelectedTab.Value == "Discussions");
        }

        #region Events
        protected void tmrWallAutoRefresh_Tick(object sender, EventArgs e)
        {
        }
        #endregion

    }
}
