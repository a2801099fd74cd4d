/*
 * Gives the run output messages tab its grid base. It names the ViewState key for its refresh
 * counter and zeroes that counter on the first request, so later postbacks continue from the value
 * kept in ViewState.
 */
using System.Collections.Generic;
using Telerik.Web.UI;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.InteropServices;
using IXVEVO.PC.Logd.Model;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
namespace IXVEVO.PC.Web.UI.Online
{
    public class RunOutputMessagesCntrl : OnlineTabBaseCntrl
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(RunOutputMessagesCntrl));

        /// <summary>
        /// The ViewState key for this control's refresh counter.
        /// </summary>
        private const string REFRESH_DATA_COUNTER = "RunOutputMessages_RefreshDataCounter";

        protected override string RefreshDataCounterViewStateString
        {
            get
            {
                return REFRESH_DATA_COUNTER;
            }
        }

        internal IOutputSummaryPresenter Presenter { get; set; }

        private List<AggregateMessage> AggregateMessages
        {
            get { return Presenter.GetAggregateMessages(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");

            // Nothing is stored on the first request, so the base setter always accepts this zero.
            if (!IsPostBack)
            {
                RefreshDataCounter = 0;
            }

            _logger.Exit("Page_Load");
        }


    }
}
