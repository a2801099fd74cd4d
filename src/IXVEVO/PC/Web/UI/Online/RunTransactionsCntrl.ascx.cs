/*
 * Transactions tab of the online run screen. It registers its client script and delegates data
 * work to an ITransactionsPresenter that the owner assigns through Presenter. RefreshDataCounter
 * is reset to 0 on the first load and raised by one after each successful refresh.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.Common;
using ORCHIDSECURITYLib;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.User.Authentication;
using IXVEVO.PC.Web.Model.DashboardControlsData;
using IXVEVO.PC.BL;
using IXVEVO.PC.Web.UI.DashboardControls;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using Telerik.Web.UI;
using IXVEVO.PC.PfConstants;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Web.UI.Common;

namespace IXVEVO.PC.Web.UI.Online
{
    public partial class RunTransactionsCntrl : OnlineTabBaseCntrl
    {
        private static IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(RunTransactionsCntrl));

        #region A property which holds the refresh data counter for this control.

        private const string REFRESH_DATA_COUNTER = "Transactions_RefreshDataCounter";

        /// <summary>
        /// Gives the base control a key distinct to this tab for its refresh counter.
        /// </summary>
        protected override string RefreshDataCounterViewStateString
        {
            get
            {
                return REFRESH_DATA_COUNTER;
            }
        }

        #endregion


        private IXVEVO.PC.Online.PresentationModel.Interface.ITransactionsPresenter _presenter;
        /// <summary>
        /// Nothing in this class sets the presenter; it must be assigned before
        /// RefreshTransactionsData or Transactions is used, or they throw NullReferenceException.
        /// </summary>
        internal IXVEVO.PC.Online.PresentationModel.Interface.ITransactionsPresenter Presenter
        {
            get
            {
                return _presenter;
            }
            set
            {
                _presenter = value;
            }
        }

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "RunTransactionsCntrl.ascx.js", this.ResolveUrl("~/Online/Dashboard/RunTransactionsCntrl.ascx.js"));

            if (!IsPostBack)
            {
                // Set only on the first load; postbacks keep counting from the stored value.
                RefreshDataCounter = 0;
            }

            _logger.Exit("Page_Load");
        }

    

        internal void RefreshTransactionsData()
        {

            _logger.Entry("RefreshTransactionsData");
            _presenter.RefreshTransactionsData();
            // Raised only after the presenter's refresh returns; if it throws, the counter is
            // unchanged.
            RefreshDataCounter++;
            _logger.Exit("RefreshTransactionsData");
        }

        List<Transaction> Transactions
        {
            get
            {
                // Asks the presenter again on every read; nothing is cached here.
                return _presenter.GetTransactions();
            }
        }


        protected void Page_Unload(object sender, EventArgs e)
        {
            _logger.Entry("Page_Unload");

            _logger.Exit("Page_Unload");
        }


        #endregion

     
       
        internal void UpdateTransactionFilter(string filterVal)
        {
            _logger.Entry("UpdateTransactionFilter");
            _logger.Exit("UpdateTransactionFilter");
        }



        private void AddDefaultSort()
        {
        }

      
    }
}
