/*
 * Shows the actions of one data set in a paged, scrolling RadGrid. The host calls SetDataSetID,
 * and while the id is 0 or less the grid is empty. Actions come from the published report item
 * matching the id when a PAL is present, otherwise from the data set's stored configuration. In
 * PreRender the grid is sized to the dashboard height, its page size is set to fit, and it is
 * rebound and padded with empty rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.PAL.Model.Data.Configuration;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using Telerik.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class DataSetActions : PALWithIPCPresenterUserControl
    {
        /// <summary>
        /// Zero until SetDataSetID is called; GetListDataSource returns an empty list for any value
        /// that is not positive.
        /// </summary>
        private int _dataSetID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);

            GridViewControl.AllowPaging = true;

            GridViewControl.ClientSettings.Scrolling.AllowScroll = true;

            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;

            GridViewControl.MasterTableView.Width = Unit.Percentage(98D);
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetListDataSource();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The height kept back for surrounding content: 400 by default, 250 when hosted in
            // ApplicationConfiguration, 280 inside a PAL.
            int additionalHeight = 400;
            if (this.ParentPage is ApplicationConfiguration)
            {
                additionalHeight = 250;
            }
            else if(PAL != null)
            {
                additionalHeight = 280;
            }

            int newHeight = IPCPresenter.GetDashboardPresenter().ClientHeight - additionalHeight;

            GridViewControl.ClientSettings.Scrolling.ScrollHeight = (Unit)newHeight;
            // The page size is however many whole rows fit in the scroll height; ClientHeight 880
            // in ApplicationConfiguration gives 630, and with a row height of 30 that is 21 rows.
            GridViewControl.PageSize = newHeight / IPCPresenter.GetDashboardPresenter().GridRowHeight;

            GridViewRebind();
        }

        protected void GridViewRebind()
        {
            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();

            // Pads the grid with empty rows up to PageSize so it keeps its full height when there
            // are few actions.
            TelerikExtensions.AddEmptyRows(GridViewControl, GridViewControl.PageSize);
        }

        protected object GetListDataSource()
        {
            if (_dataSetID > 0)
            {
                if(PAL != null)
                {
                    // The published raw-data item whose ContextId equals the data set id is
                    // preferred; without one, or when it has no ConfigurationData, the code falls
                    // through to the stored configuration.
                    var publishedDataSetReportItem = PAL.Presenter.GetDataSetsPresenter().GetPublishedReportItems(IXVEVO.PC.PAL.Model.DataType.RawData).FirstOrDefault(a => a.ReportItem.ContextId == _dataSetID);
                    if (publishedDataSetReportItem != null && publishedDataSetReportItem.ConfigurationData != null)
                    {
                        return publishedDataSetReportItem.ConfigurationData.GetActions();
                    }
                }
                // A data set without a stored configuration has no actions.
                var configuration = DataSetPresenter.GetDatasetConfiguration(_dataSetID);
                return configuration != null ? configuration.GetActions() : new List<ActionDefenition>();
            }
            else
            {
                return new List<ActionDefenition>();
            }
        }

        public void SetDataSetID(int dsID)
        {
            _dataSetID = dsID;
        }

        protected RadGrid GridViewControl
        {
            get { return urlList; }
        }

        private IPALDataSetPresenter DataSetPresenter
        {
            get
            {
                return IPCPresenter.GetPALDataSetPresenter();
            }
        }
        protected Label lblTitle;
        protected Label lblDescription;
        protected RadGrid urlList;
    }
}
