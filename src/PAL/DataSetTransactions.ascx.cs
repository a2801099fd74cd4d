/*
 * Shows the transactions of one data set in a grid and, in a second grid, the actions of the
 * transaction the user selects. The selected transaction name is kept in the data set presenter.
 * The selection event writes it there, and pre-render reads it back to rebind the actions grid,
 * retitle it and reselect the matching transaction row. Definitions come from the data set id set
 * through SetDataSetID. While that id is zero or below, both grids bind empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using Telerik.Web.UI;
using IXVEVO.PC.PAL.Model.Data.Configuration;
using System.Data;
using Telerik.Web.UI.Calendar;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.Model;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public class DataSetTransactions : PALWithIPCPresenterUserControl
    {
        #region Member Variables

        /// <summary>
        /// Column position of the name cell read by SelectedTransactionName; SetSelectedRow looks
        /// the cell up by the "Name" column key instead, so both have to point at the same column
        /// for a selection to round-trip.
        /// </summary>
        protected const int NAME_CELL_INDEX = 2;

        /// <summary>
        /// Stays 0 until SetDataSetID is called, and any value of 0 or below loads no definitions.
        /// </summary>
        private int _dataSetID;

        protected Label lblTitle;
        protected Label lblDescription;
        protected RadGrid transactionsList;
        protected Label lblActionsOfTransactions;
        protected RadGrid urlList;
        #endregion

        #region View Handling Methods

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // NeedDataSource supplies the transactions whenever the grid rebinds itself, such as
            // on paging.
            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.SelectedIndexChanged += new EventHandler(GridViewControl_SelectedIndexChanged);
            GridViewControl.AllowPaging = true;
            ActionsGridViewControl.AllowPaging = true;
            GridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            ActionsGridViewControl.Culture = Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            ActionsGridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            GridViewControl.ClientSettings.Scrolling.AllowScroll = true;
            ActionsGridViewControl.ClientSettings.Scrolling.AllowScroll = true;
            GridViewControl.MasterTableView.Width = Unit.Percentage(98);
            ActionsGridViewControl.MasterTableView.Width = Unit.Percentage(98);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Page size is the number of rows that fit in half the client height, using integer
            // division; for example, a height of 800 and a row height of 25 give 400 / 25 = 16
            // rows.
            GridViewControl.PageSize = (IPCPresenter.GetDashboardPresenter().ClientHeight / 2) / IPCPresenter.GetDashboardPresenter().GridRowHeight;
            ActionsGridViewControl.PageSize = (IPCPresenter.GetDashboardPresenter().ClientHeight / 2) / IPCPresenter.GetDashboardPresenter().GridRowHeight;
            SetSelectedRow();
            // Rebinds both grids with the selection stored in the presenter.
            GridViewRebind();
        }

        private void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the name so the next pre-render binds that transaction's actions; when
            // nothing is selected, "" is stored.
            DataSetPresenter.SelectedDataSetTransactionName = SelectedTransactionName;
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            ApplicationDefenition applicationDefenition = GetApplicationDefenitions();
            GridViewControl.DataSource = applicationDefenition != null ? applicationDefenition.GetTransactions() : new List<TransactionDefenition>();
        }

        protected void GridViewRebind()
        {
            ApplicationDefenition applicationDefenition = GetApplicationDefenitions();
            GridViewControl.DataSource = applicationDefenition != null ? applicationDefenition.GetTransactions() : new List<TransactionDefenition>();
            GridViewControl.Rebind();
            GridViewControl.AddEmptyRows(GridViewControl.PageSize);
            // Actions are bound for the name stored in the presenter, which is still "" before any
            // selection.
            ActionsGridViewControl.DataSource = applicationDefenition != null ? applicationDefenition.GetTransactionActions(DataSetPresenter.SelectedDataSetTransactionName) : new List<ActionDefenition>();
            ActionsGridViewControl.Rebind();
            ActionsGridViewControl.AddEmptyRows(ActionsGridViewControl.PageSize);
            lblActionsOfTransactions.Text = GetTitleForActionsGrid();
            // Reselects on the freshly bound items so the stored transaction stays highlighted.
            SetSelectedRow();
        }

        private ApplicationDefenition GetApplicationDefenitions()
        {
            if (_dataSetID <= 0)
            {
                return null;
            }
            else if (PAL == null)
            {
                return DataSetPresenter.GetDatasetConfiguration(_dataSetID);
            }
            else
            {
                return PAL.Presenter.GetDataSetsPresenter().GetPublishedReportItems(DataType.DataSet).Where(adapter => adapter.ReportItem.ContextId == _dataSetID && adapter.ConfigurationData != null).Select(adapter => adapter.ConfigurationData).FirstOrDefault();
            }
        }
        private string GetTitleForActionsGrid()
        {
            string title = DataSetPresenter.SelectedDataSetTransactionName;
            // An empty name gives the plain "Actions" title; otherwise the name is passed into the
            // "ActionsOfTransaction" translation.
            return title == "" ? Translate("Actions") : Translate("ActionsOfTransaction", title);
        }

        #endregion
        #region Public Members

        protected RadGrid GridViewControl
        {
            get
            {
                return transactionsList;
            }
        }

        protected RadGrid ActionsGridViewControl
        {
            get { return urlList; }
        }

        private string SelectedTransactionName
        {
            get
            {
                // Only the first selected item is read.
                if (GridViewControl.SelectedItems.Count > 0)
                {
                    return GridViewControl.SelectedItems[0].Cells[NAME_CELL_INDEX].Text;
                }
                else
                {
                    return "";
                }
            }
        }
        #endregion
        #region PrivateMembers

        private void SetSelectedRow()
        {
            // Selects the first row whose Name cell equals the stored name exactly and
            // case-sensitively; other rows' selection is not cleared here.
            for (int i = 0; i < GridViewControl.Items.Count; i++)
            {
                if (GridViewControl.MasterTableView.Items[i]["Name"].Text.Equals(DataSetPresenter.SelectedDataSetTransactionName))
                {
                    GridViewControl.MasterTableView.Items[i].Selected = true;
                    break;
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The id lives only in this instance's field, so it has to be set on each request before
        /// pre-render, or the grids bind empty.
        /// </summary>
        public void SetDataSetID(int dsID)
        {
            _dataSetID = dsID;
        }
        #endregion

        #region Properties
        private IPALDataSetPresenter DataSetPresenter
        {
            // Fetched anew from IPCPresenter on every access.
            get { return IPCPresenter.GetPALDataSetPresenter(); }
        }

        #endregion
    }
}
