/*
 * Lists active tasks in a paged grid sized to the web part and supplies the helpers its markup
 * calls for each row. As in the other grid views, OnInit and Page_Load set up the grid, and
 * OnPreRender sizes it and rebinds it through GetListDataSource. That method turns the presenter's
 * tasks into a table, restores the saved page index and flags an empty result. GetTaskType and
 * SetProgressIcon check that flag so they read no row columns when the grid is empty.
 */
using System;
using Telerik.Web.UI;
using System.Data;

using Mercury.PC.Util.Logics;
using Mercury.PC.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Model.Api;
using System.Collections.Generic;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.LT.Model;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ActiveTasks : iPCGridViewControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ActiveTasks));

        #region Telerik GridView

        protected override void OnInit(EventArgs e)
        {
            IsRebindInClient = true;
            // Smaller padding than the host list, yet outside full screen the height still comes
            // to 103 - 41 + 380 + 3 = 445.
            GridRadPanePadding = 103;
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
            this.SetElementsHeight();
            base.OnPreRender(e);
            GridViewRebind();
        }
        private void SetElementsHeight()
        {
            int clientHeight;
            int.TryParse(IPC.ClientHeight, out clientHeight);
            // In full screen a client height of 800 gives 790 - 103 = 687. An unparsable height
            // starts from 0.
            clientHeight -= 10;
            // The goal is to limit the paging bar so that it will have a permanent place at the bottom of the visible page
            GridViewControl.Height = CurrentWebPart.IsFullScreen ? (clientHeight - this.GridRadPanePadding) : (GridRadPanePadding - 41 + 380 + 3);
        }
        protected override RadGrid GridViewControl { get { return this.list; } }
        protected override Object GetListDataSource()
        {
            IList<ITask> tasks = this.Presenter.Get();
            DataTable table = IPC.DataHelper.GetDataTableFromCollection(tasks);
            var gr = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.ActiveTasks);
            if (gr != null)
            {
                int gridCurrentPageIndex = gr.CurrentPageIndex;
                if (GridViewControl.MasterTableView.PageCount > gridCurrentPageIndex)
                {
                    GridViewControl.MasterTableView.CurrentPageIndex = gridCurrentPageIndex;
                }
            }
            // The flag is only set to true here; GetTaskType and SetProgressIcon rely on it.
            if (table.Rows.Count == 0)
            {
                IsEmptyDataSourceGrid = true;
            }
            GridViewControl.MasterTableView.VirtualItemCount = tasks.Count; // set total count.
            return table;
        }
        #endregion

        public ITasksPresenter Presenter
        {
            get { return IPC.Presenter.GetTasksPresenter(); }
        }

        protected string GetTaskType(object taskObj)
        {
            var row = taskObj as DataRowView;
            // A non-breaking space keeps the cell from rendering as empty HTML when there is no
            // row or the grid is empty.
            string rowValue = "&nbsp;";
            if (row != null && !IsEmptyDataSourceGrid)
            {
                // The raw type value is the resource key. When no translation exists, it goes
                // through FormatHelper.CamelCaseSplit instead.
                string value = row["Type"].ToString();
                // Get the translation
                string result = this.GetLocalResourceObject(value) != null ? this.GetLocalResourceObject(value).ToString() : FormatHelper.CamelCaseSplit(value);
                rowValue = result;
            }
            return rowValue;
        }

        protected String SetProgressIcon(Object taskObj)
        {
            var row = taskObj as DataRowView;
            // Both strings stay null when there is no row or the grid is empty, and the presenter
            // still builds the message from them.
            String progressString = null;
            String descriptionString = null;
            if (row != null && !IsEmptyDataSourceGrid)
            {
                progressString = row["Progress"].ToString();
                descriptionString = row["Description"].ToString();
            }
            return this.Presenter.GetTaskMessage(progressString, descriptionString);
        }
    }
}
