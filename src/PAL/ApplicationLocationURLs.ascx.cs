/*
 * Shows the URLs of one data set in a paged Telerik grid, working the same way as the IP grid.
 * SetDataSetID stores the id for the request, and pre-render sets the page size and rebinds.
 * GetListDataSource supplies the list either from the published report item in a PAL report or
 * from the stored data-set configuration when no PAL context exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.PC.PAL.Model.Location;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using IXVEVO.PC.Web.UI.Common.BusinessLogic;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Control for rendering application configuration Urls table
    /// </summary>
    public class ApplicationLocationURLs : PALWithIPCPresenterUserControl
    {
        /// <summary>
        /// 0 means no data set was assigned, which yields an empty URL list.
        /// </summary>
        private int _dataSetID = 0;

        protected Telerik.Web.UI.RadGrid urlList;

        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Initializes grid
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // No ItemDataBound handler is attached here; URL rows are shown exactly as bound.
            this.GridViewControl.NeedDataSource += new Telerik.Web.UI.GridNeedDataSourceEventHandler(this.GridViewControl_NeedDataSource);
            this.GridViewControl.AllowPaging = true;
            this.GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.GridViewControl.MasterTableView.TableLayout = Telerik.Web.UI.GridTableLayout.Fixed;
        }

        /// <summary>
        /// Page Load PreRender Event
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Ten rows per page; the same size is then passed to AddEmptyRows after the rebind.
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
            // The source is assigned before Rebind, so the pre-render rebind uses the data-set id
            // set earlier in this request.
            this.GridViewControl.DataSource = GetListDataSource();
            this.GridViewControl.Rebind();
            TelerikExtensions.AddEmptyRows(this.GridViewControl, this.GridViewControl.PageSize);
        }

        /// <summary>
        /// Gets url datasource
        /// </summary>
        protected IList<Url> GetListDataSource()
        {
            // The empty-list default keeps the grid bound to an empty collection when the id is 0
            // or no matching configuration exists.
            IList<Url> findResult = new List<Url>();
            if (_dataSetID > 0)
            {                
                if (this.PAL != null)
                {
                    // Matches the published Operational item by context id; an item without
                    // configuration data leaves the list empty.
                    var reportItem = this.PAL.Presenter.GetDataSetsPresenter().GetPublishedReportItems(IXVEVO.PC.PAL.Model.DataType.Operational).FirstOrDefault(a => a.ReportItem.ContextId == _dataSetID);
                    if (reportItem != null && (reportItem.ConfigurationData != null))
                    {
                        findResult = reportItem.ConfigurationData.Network.Urls;
                    }
                }
                else
                {
                    // On a standalone page the stored configuration is used when there is one.
                    var configuration = this.DataSetPresenter.GetDatasetConfiguration(_dataSetID);
                    if (configuration != null)
                    {
                        findResult = configuration.Network.Urls;
                    }
                }
            }            

            return findResult;
        }

        /// <summary>
        /// Gets grid view control
        /// </summary>
        protected Telerik.Web.UI.RadGrid GridViewControl
        {
            get
            {
                return this.urlList;
            }
        }

        private IPALDataSetPresenter DataSetPresenter
        {
            get
            {
                // Fetched from the page presenter on each access rather than cached.
                return this.IPCPresenter.GetPALDataSetPresenter();
            }
        }

        /// <summary>
        /// Sets currently selected dataset id
        /// </summary>
        public void SetDataSetID(int dsID)
        {
            // Must be called on each request before pre-render, because the field starts at 0 on
            // every new control instance.
            this._dataSetID = dsID;
        }
    }
}
