/*
 * Shows per-script aggregated output counts from an IOutputSummaryPresenter in a RadGrid with a
 * custom pager. The presenter must be set before Page_Load, which subscribes to its data-changed
 * event (removed again in Page_Unload), adds a ScriptName sort when none exists and zeroes the
 * refresh counter on the first request. RefreshAggregatedData asks the presenter to reload and
 * increments the counter. The data-changed handler, NeedDataSource and a page-size change all
 * rebind through SetRunOutputAggregateMessagesDataSource. The counter decides whether an empty
 * grid says records are still loading or that there are none.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.LTEM.Services;

using IXVEVO.PC.Common;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel.Model;
using System.Configuration;
using PcConfig = IXVEVO.PC.Common.Configuration.PactConfigurationManager;

using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Logd.Model;

using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.Common;
using System;
using IXVEVO.LT.Logger;
namespace IXVEVO.PC.Web.UI.Online
{
    public partial class RunOutputAggregatedCntrl : OnlineTabBaseCntrl
    {
        /// <summary>
        /// One logger shared by all instances of this control.
        /// </summary>
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(RunOutputAggregatedCntrl));

        /// <summary>
        /// ViewState key under which the base class keeps this control's refresh counter.
        /// </summary>
        private const string REFRESH_DATA_COUNTER = "OutputAggregated_RefreshDataCounter";

        protected override string RefreshDataCounterViewStateString
        {
            get
            {
                return REFRESH_DATA_COUNTER;
            }
        }
        internal IOutputSummaryPresenter Presenter { get; set; }

        /// <summary>
        /// Each read calls the presenter again rather than returning a cached list.
        /// </summary>
        private List<AggregateMessage> AggregateMessages
        {
            get { return Presenter.GetAggregateMessages(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            
            // Registers this control's client script on the hosting page on every load.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "RunOutputAggregatedCntrl.ascx.js", this.ResolveUrl("~/Online/Dashboard/RunOutputAggregatedCntrl.ascx.js"));
            // Subscribed on every load, including postbacks; Page_Unload removes the handler so
            // the presenter's event no longer points at this instance once the request ends.
            Presenter.RunOutputAggregateMessagesDataChanged += this.OnRunOutputAggregateMessagesDataChanged;
            
            AddDefaultSort();

            if (!IsPostBack)
            {
                // Only on the first request; on postbacks the counter carried in ViewState
                // continues.
                RefreshDataCounter = 0;
            }

            _logger.Exit("Page_Load");
        }

        internal void RefreshAggregatedData()
        {
            _logger.Entry("RefreshAggregatedData");

            Presenter.RefreshAggregateMessagesData();
            // Counts refreshes up to RefreshDataConterMax; with the default of 3, the fourth and
            // later increments are ignored by the base setter.
            RefreshDataCounter++;

            _logger.Exit("RefreshAggregatedData");
        }

        /// <summary>
        /// Handler for the presenter's data-changed event: rebinds the grid with the current
        /// messages.
        /// </summary>
        public void OnRunOutputAggregateMessagesDataChanged(object sender, EventArgs e)
        {
            _logger.Entry("OnRunOutputAggregateMessagesDataChanged");
            RefreshRunOutputAggregateMessagesUI();
            _logger.Exit("OnRunOutputAggregateMessagesDataChanged");
        }

        private void RefreshRunOutputAggregateMessagesUI()
        {
            _logger.Entry("RefreshRunOutputAggregateMessagesUI");

            SetRunOutputAggregateMessagesDataSource();
            RunOutputRadGrid.DataBind();

            _logger.Exit("RefreshRunOutputAggregateMessagesUI");
        }

        private void SetRunOutputAggregateMessagesDataSource()
        {
            RunOutputRadGrid.DataSource = AggregateMessages;
            // The virtual item count is the total number of messages, taken from a separate
            // presenter call.
            RunOutputRadGrid.VirtualItemCount = AggregateMessages.Count;

            // For an empty list the no-records template is replaced on each bind. While the
            // counter is below its ceiling it shows the LoadingRecords text, and afterwards
            // NoRecordsToDisplay; e.g. counter 2 with ceiling 3 gives isEmpty false, so the grid
            // still says records are loading.
            if (AggregateMessages.Count == 0)
            {
                //June 23, 2013 MI-19903 - (fix clue point) added parameter to indicate if the data is a loaded or a first time instance.
                RunOutputRadGrid.MasterTableView.NoRecordsTemplate = new OnlineNoRecordsTemplate(RefreshDataCounter >= RefreshDataConterMax);
            }
        }

        /// <summary>
        /// Raised by the grid when it needs data without an explicit DataBind, such as on paging or
        /// sorting; it only assigns the source and lets the grid bind.
        /// </summary>
        protected void RunOutputRadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("RunOutputRadGrid_NeedDataSource");
            SetRunOutputAggregateMessagesDataSource();
            _logger.Exit("RunOutputRadGrid_NeedDataSource");
        }

        protected void RunOutputRadGrid_ItemCreated(object source, GridItemEventArgs e)
        {
            // Only the pager row is customised; the client function named here handles changes of
            // the page-size drop-down.
            if (e.Item is GridPagerItem)
            {
                GridPagerItem pPager = e.Item as GridPagerItem;
                CreateCustomePager(pPager, RunOutputRadGrid,
                    "ComboBoxOutputPageSize_SelectedIndexChanged(this);");
            }
        }

        protected void btnPageSizeChange_Click(object sender, EventArgs e)
        {
            // The new size arrives in hidPageSize; the grid is rebound only when the size actually
            // changed, e.g. choosing 20 on a grid showing 10.
            if (ChangeGridPageSize(RunOutputRadGrid, hidPageSize.Value))
            {
                SetRunOutputAggregateMessagesDataSource();
                RunOutputRadGrid.DataBind();
            }
        }

        protected void RunOutputRadGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Only ordinary and alternating data rows carrying an AggregateMessage are processed;
            // header, footer and pager rows are skipped.
            if (e.Item.ItemType == GridItemType.AlternatingItem || e.Item.ItemType == GridItemType.Item)
            {
                if (e.Item is GridDataItem)
                {
                    if (e.Item.DataItem != null)
                    {
                        var aggregateMessage = e.Item.DataItem as AggregateMessage;

                        GridDataItem item = (GridDataItem)e.Item;
                        if (aggregateMessage != null)
                        {
                            HyperLink hl;
                            // Each count column must hold a HyperLink as its first control, or the
                            // cast throws. When a count is above zero its link gets href "#" and
                            // an onclick that calls showDetailedWnd with the script id and a
                            // category name; e.g. ScriptId 5 with 3 errors gives "return
                            // showDetailedWnd(5,'Errors');". Zero counts leave the link as
                            // rendered.
                            if (aggregateMessage.TotalMessages > 0)
                            {
                                hl = (HyperLink)item["TotalMessages"].Controls[0];
                                hl.Attributes["href"] = "#";
                                hl.Attributes["onclick"] = String.Format("return showDetailedWnd({0},'Total');", aggregateMessage.ScriptId);
                            }
                            hl = (HyperLink)item["TotalErrors"].Controls[0];
                            if (aggregateMessage.TotalErrors > 0)
                            {
                                hl.Attributes["href"] = "#";
                                hl.Attributes["onclick"] = String.Format("return showDetailedWnd({0},'Errors');", aggregateMessage.ScriptId);
                            }
                            // The error link is coloured red whatever its count.
                            hl.ForeColor = System.Drawing.Color.Red;

                            if (aggregateMessage.TotalWarnnings > 0)
                            {
                                hl = (HyperLink)item["TotalWarnnings"].Controls[0];
                                hl.Attributes["href"] = "#";
                                hl.Attributes["onclick"] = String.Format("return showDetailedWnd({0},'Warnnings');", aggregateMessage.ScriptId);
                            }
                            if (aggregateMessage.TotalDebugMessages > 0)
                            {
                                hl = (HyperLink)item["TotalDebugMessages"].Controls[0];
                                hl.Attributes["href"] = "#";
                                hl.Attributes["onclick"] = String.Format("return showDetailedWnd({0},'Debug');", aggregateMessage.ScriptId);
                            }
                            if (aggregateMessage.TotalOutputMessages > 0)
                            {
                                hl = (HyperLink)item["TotalOutputMessages"].Controls[0];
                                hl.Attributes["href"] = "#";
                                hl.Attributes["onclick"] = String.Format("return showDetailedWnd({0},'Output');", aggregateMessage.ScriptId);
                            }
                        }
                    }
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            _logger.Entry("Page_Unload");

            // Presenter may be unset here; that case is only logged.
            if (Presenter != null)
            {
                Presenter.RunOutputAggregateMessagesDataChanged -= this.OnRunOutputAggregateMessagesDataChanged;
            }
            else
            {
                _logger.Error("Presenter is null for RunOutputCntrl");
            }

            _logger.Exit("Page_Unload");
        }
        internal void UpdateAggregateMessagesFilter(string filterVal)
        {
            _logger.Entry("UpdateAggregateMessagesFilter");
            Presenter.UpdateAggregateMessagesFilter(filterVal);

            _logger.Exit("UpdateAggregateMessagesFilter");
        }

        public void Update()
        {
            // Requests a refresh of the content of RunOutputUpdatePanel.
            RunOutputUpdatePanel.Update();
        }

        /// <summary>
        /// Returns the filter the presenter currently applies.
        /// </summary>
        internal string GetFilterValue()
        {
            return Presenter.AggregateMessagesFilterValue;
        }

        private void AddDefaultSort()
        {

            // Adds the ascending ScriptName sort only when the grid has none, so a sort already
            // present is kept.
            if (RunOutputRadGrid.MasterTableView.SortExpressions.Count == 0)
            {
                GridSortExpression gridSortExpression = new GridSortExpression();
                gridSortExpression.FieldName = "ScriptName";
                gridSortExpression.SortOrder = GridSortOrder.Ascending;
                RunOutputRadGrid.MasterTableView.SortExpressions.AddSortExpression(gridSortExpression);
            }
        }

    }
}
