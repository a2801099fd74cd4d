/*
 * Shows the IP ranges of one data set in a paged Telerik grid. The data-set id arrives through
 * SetDataSetID and lives in a field for the current request only. At pre-render the grid is
 * rebound from GetListDataSource, which reads the published report item when a PAL report context
 * exists and the stored data-set configuration otherwise. Item binding then fills the port column
 * from each range's first port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.PC.PAL.Model.Location;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using IXVEVO.PC.Web.UI.Common.BusinessLogic;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Application Configuration IPs Control
    /// </summary>
    public class ApplicationLocationIPs : PALWithIPCPresenterUserControl
    {
        /// <summary>
        /// Zero-based cell position in each data row that receives the port value in ItemDataBound;
        /// it has to match the column order in the markup.
        /// </summary>
        private const int PORT_CELL_INDEX = 3;
        /// <summary>
        /// Stays 0 until SetDataSetID runs, and 0 makes GetListDataSource return an empty list.
        /// </summary>
        private int _dataSetID = 0;      

        protected RadGrid ipList;

        /// <summary>
        /// Gets grid view control
        /// </summary>
        protected RadGrid GridViewControl
        {
            get
            {
                return this.ipList;
            }
        }

        private IPALDataSetPresenter DataSetPresenter
        {
            get
            {
                return this.IPCPresenter.GetPALDataSetPresenter();
            }
        }

        /// <summary>
        /// Initializes grid
        /// </summary>
        protected override void OnInit(EventArgs e)
        {            
            base.OnInit(e);
            // NeedDataSource lets the grid fetch its data itself when it needs to, such as on
            // paging, while ItemDataBound post-processes each row.
            this.GridViewControl.NeedDataSource += new Telerik.Web.UI.GridNeedDataSourceEventHandler(this.GridViewControl_NeedDataSource);            
            this.GridViewControl.ItemDataBound += new Telerik.Web.UI.GridItemEventHandler(this.GridViewControl_ItemDataBound);            
            this.GridViewControl.AllowPaging = true;
            // Uses the request thread's UI culture, so grid texts and formatting follow the user's
            // language.
            this.GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;            
        }

        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Page PreRender Event
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The page size is set before rebinding because the same value is then handed to
            // AddEmptyRows.
            this.GridViewControl.PageSize = 10;
            this.GridViewRebind();
        }

        /// <summary>
        /// Grid View Need DataSource Event handler
        /// </summary>
        protected void GridViewControl_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
        {
            this.GridViewControl.DataSource = GetListDataSource();
        }

        /// <summary>
        /// Grid View Rebind
        /// </summary>
        protected void GridViewRebind()
        {
            this.GridViewControl.DataSource = GetListDataSource();
            this.GridViewControl.Rebind();
            TelerikExtensions.AddEmptyRows(this.GridViewControl, this.GridViewControl.PageSize);
        }

        /// <summary>
        /// Gets ip datasource
        /// </summary>        
        protected object GetListDataSource()
        {
            // Starts as an empty list, so the grid binds to a non-null source even when no id is
            // set or no configuration is found.
            IList<IPRange> findResult = new List<IPRange>();
            if (_dataSetID > 0)
            {                
                if (this.PAL != null)
                {
                    // Inside a report, this picks the first published Operational item whose
                    // context id equals the data-set id; with id 7 and no such item, or an item
                    // without configuration data, the list stays empty.
                    var reportItem = this.PAL.Presenter.GetDataSetsPresenter().GetPublishedReportItems(IXVEVO.PC.PAL.Model.DataType.Operational).FirstOrDefault(a => a.ReportItem.ContextId == _dataSetID);
                    if (reportItem != null && (reportItem.ConfigurationData != null))
                    {
                        findResult = reportItem.ConfigurationData.Network.IPs;
                    }
                }
                else
                {
                    // The stored configuration is used when there is one.
                    var configuration = this.DataSetPresenter.GetDatasetConfiguration(_dataSetID);
                    if (configuration != null)
                    {
                        findResult = configuration.Network.IPs;
                    }
                }
            }            

            return findResult;
        }        

        private void GridViewControl_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
        {
            if (e.Item is Telerik.Web.UI.GridDataItem)
            {
                var item = (GridDataItem)e.Item;
                
                // Each data row is bound to an IPRange and only the start of its first port range
                // is shown, so ranges of ports 80-90 and 443 display 80; a range with no ports
                // leaves the cell as bound.
                var rangeItem = (IPRange)e.Item.DataItem;
                if (rangeItem.Ports.Count > 0)
                {
                    item.Cells[PORT_CELL_INDEX].Text = rangeItem.Ports[0].Start.ToString();
                }
            }
        }

        /// <summary>
        /// Sets current dataset id
        /// </summary>
        public void SetDataSetID(int dsID)
        {
            // Held only for this request, so the caller has to set it again on every request
            // before pre-render.
            this._dataSetID = dsID;
        }
    }
}
