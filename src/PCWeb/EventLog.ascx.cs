/*
 * Shows event log entries in a grid whose source depends on EventLogType, which the container sets
 * to choose host, test set or reservation entries. OnPreRender rebinds only when the presenter
 * reports that a bind is needed. GetListDataSource applies the filter, loads entries for the grid
 * and type, and restores the saved page index. It then shows or hides the disabled panel according
 * to IsEnableView.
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
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Impl;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class EventLog : iPCGridViewControl
    {
        public RadGrid EventLogGrid
        {
            get { return this.list; }
        }

        public Panel DisabledPanel
        {
            get { return disabledPanel; }
        }

        public EventLogType EventLogType { get; set; }

        #region Telerik GridView


        protected override void OnInit(EventArgs e)
        {
            IsRebindInClient = true;
            // When embedded in another view, the control turns off filtering, switches the grid to
            // custom paging and makes the filters read-only, all before the base initialization
            // runs.
            if (this.IsSubControl)
            {
                CurrentWebPart.FilterMode = FilterMode.None;
                GridViewControl.AllowCustomPaging = true;
                filters.IsReadOnly = true;
            }
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GridViewRebind(this.Presenter.IsBindNeeded());
        }

        protected override RadGrid GridViewControl { get { return this.list; } }

        protected override Object GetListDataSource()
        {
            // SetFilter runs before the presenter reads the grid.
            SetFilter();
            IList<IEventLog> results = this.Presenter.Get(GridViewControl, this.EventLogType);            
            var gr = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.EventLog);
            if (gr != null)
            {
                int gridCurrentPageIndex = gr.CurrentPageIndex;
                if (GridViewControl.MasterTableView.PageCount > gridCurrentPageIndex)
                {
                    GridViewControl.MasterTableView.CurrentPageIndex = gridCurrentPageIndex;
                }
            }
            // The total count is the number of entries returned by the presenter.
            GridViewControl.MasterTableView.VirtualItemCount = results.Count; // set total count.
            // Decides whether the disabled panel replaces the grid, based on whether an item of
            // the current type is selected.
            this.HandlerEnableView(this.IsEnableView, this.disabledPanel);
            return results;
        }
        #endregion

        private IEventLogPresenter Presenter
        {
            get { return IPC.Presenter.GetEventLogPresenter(); }
        }
        public bool IsEnableView
        {
            get
            {
                // Hosts and Host need a host id above 0, TestSet needs a non-empty test run, and
                // both reservation types need a reservation id above 0; any other type disables
                // the view.
                switch (this.EventLogType)
                {
                    case EventLogType.Hosts:
                    case EventLogType.Host:
                        return (this.IPC.Presenter.GetHostsPresenter().SelectedHostId > 0);
                    case EventLogType.TestSet:
                        return !String.IsNullOrEmpty(IPC.SelectedTestRun);
                    case EventLogType.Reservation:
                    case EventLogType.ReservationOnly:
                        return (this.IPC.Presenter.GetReservationsPresenter().SelectedReservationId > 0);
                    default:
                        return false;
                }
            }
        }
    }
}
