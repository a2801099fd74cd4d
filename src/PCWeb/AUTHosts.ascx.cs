/*
 * Shows the host list in a paged grid that sizes itself to the web part. OnInit and Page_Load set
 * up the grid, and OnPreRender sizes it and then rebinds it. The rebind pulls rows through
 * GetListDataSource, which asks the presenter for hosts, restores the page index saved in the
 * user's session grid state and returns a table built from the hosts.
 */
using System;
using Telerik.Web.UI;

using Mercury.PC.Util.Logics;
using Mercury.PC.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Exceptions;
using IXVEVO.PC.Web.Model.Api;
using System.Collections.Generic;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.LT.Model.Security;
using Mercury.PC.Web.Controls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class AUTHosts : iPCGridViewControl
    {
        /// <summary>
        /// Used in the non-full-screen height: with the pane padding of 160 set in OnInit, the grid
        /// is 160 - 98 + 380 + 3 = 445 pixels high.
        /// </summary>
        const int WEB_PART_PADDING = 98;

        #region Telerik GridView



        protected override void OnInit(EventArgs e)
        {
            // Both values are assigned before the base initialization runs.
            IsRebindInClient = true;
            GridRadPanePadding = 160;
            base.OnInit(e);
        }

        /// <summary>
        /// Add pager mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            GridViewControl.PagerStyle.Mode = GridPagerMode.NumericPages;
        }

        protected override void OnPreRender(EventArgs e)
        {
            SetElementsHeight();
            base.OnPreRender(e);
            GridViewRebind();
        }

        private void SetElementsHeight()
        {
            int clientHeight;
            // If the client height does not parse, clientHeight stays 0 and becomes -10 below. In
            // full screen a height of 900 gives 890 - 160 = 730.
            int.TryParse(IPC.ClientHeight, out clientHeight);
            clientHeight -= 10;
            // The goal is to limit the paging bar so that it will have a permanent place at the bottom of the visible page
            GridViewControl.Height = CurrentWebPart.IsFullScreen ? (clientHeight - this.GridRadPanePadding) : (GridRadPanePadding - WEB_PART_PADDING + 380 + 3);
        }

        protected override RadGrid GridViewControl { get { return this.list; } }


        protected override Object GetListDataSource()
        {
            IList<IAUTHost> hosts = this.Presenter.Get();
            var gr = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.AutHosts);
            if (gr != null)
            {
                int gridCurrentPageIndex = gr.CurrentPageIndex;
                // The saved index is used only while it is below the grid's page count, which is
                // read here before this call sets VirtualItemCount.
                if (GridViewControl.MasterTableView.PageCount > gridCurrentPageIndex)
                {
                    GridViewControl.MasterTableView.CurrentPageIndex = gridCurrentPageIndex;
                }
            }
            GridViewControl.MasterTableView.VirtualItemCount = hosts.Count; // set total count.   
            return IPC.DataHelper.GetDataTableFromCollection(hosts);
        }
        #endregion

        public IAUTHostPresenter Presenter
        {
            // A presenter is fetched from the hosting page on each access.
            get { return IPC.Presenter.GetAUTHostsPresenter(); }
        }
    }
}
