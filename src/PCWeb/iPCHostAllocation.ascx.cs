/*
 * Shows the hosts allocated to the presenter's selected reservation in a RadGrid.
 * GetListDataSource flattens each reservation demand into one row per allocated host name. When no
 * reservation is selected, the view is disabled behind a panel. As a sub-control, the grid has
 * filtering turned off, uses custom paging, and its filter panel is read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Api;
using Telerik.Web.UI;
using GridColumnsSettingsCollection = IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.GridColumnsSettingsCollection;
using GridSettingsCollection = IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.GridSettingsCollection;
using FilterMode = IXVEVO.PC.Web.Presentation.Impl.FilterMode;
using ResourcesSite = IXVEVO.PC.Web.UI.UserSite.PCWeb.Resources;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.UI.UserSite.Properties;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class HostAllocation : Presentation.iPCGridViewControl
    {
		protected ItemFilterPanel filters;
		protected Panel disabledPanel;
		protected message divimg1;
		protected Telerik.Web.UI.RadGrid list;
		
		public RadGrid HostAllocationGrid
		{
			get { return list; }
		}

		public Panel DisabledPanel
		{
			get { return disabledPanel; }
		}

		protected override Telerik.Web.UI.RadGrid GridViewControl
		{
			get { return list; }
		}

		private IReservationsPresenter Presenter
		{
			get { return IPC.Presenter.GetReservationsPresenter(); }
		}

		protected override void OnInit(EventArgs e)
		{
			IsRebindInClient = true;
			IgnorWebpartColumnsSettings = true;
			// These sub-control settings are applied before base.OnInit, so they are in place
			// while the base class initializes.
			if (IsSubControl)
			{
				CurrentWebPart.FilterMode = FilterMode.None;
				GridViewControl.AllowCustomPaging = true;
				filters.IsReadOnly = true;
			}
			base.OnInit(e); 
		}

		protected void Page_Load(object sender, EventArgs e)
		{
            // Fills the message control with the "no timeslot selected" text and image.
            divimg1.addval(Translate("NoTimeslotWasSelected"), Translate("imgNoTimeslotWasSelected"), "img_noTestRun");
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Rebinds only when the presenter reports that a bind is needed.
			GridViewRebind(Presenter.IsBindNeeded());
		}

        protected override object GetListDataSource()
        {
            // SelectMany produces one row per name in AllocatedHostsNames, so a demand with no
            // names produces no rows. Requested falls back to the "any hosts" text when
            // FilterString is empty, and Actual shows the host name only when AllocatedHosts is
            // non-empty, otherwise the "allocated, deleted" text.
            List<IXVEVO.PC.Web.Model.Impl.HostAllocation> hostAllocations = Presenter.GetReservationDemands(Presenter.SelectedReservationId).SelectMany(
                      rd => rd.AllocatedHostsNames,
                      (rd, hostName) => new IXVEVO.PC.Web.Model.Impl.HostAllocation() {
                          Purpose = rd.Purpose,
                          Requested = string.IsNullOrEmpty(rd.FilterString)? IXVEVO.PC.Web.UI.UserSite.Properties.Resources.AnyRequestedHosts: rd.FilterString,
                          Actual = !string.IsNullOrEmpty(rd.AllocatedHosts) ? hostName : IXVEVO.PC.Web.UI.UserSite.Properties.Resources.Allocated_Deleted
                      }).ToList();

			GridViewControl.MasterTableView.VirtualItemCount = hostAllocations.Count;
			HandlerEnableView(IsEnableView,disabledPanel);
            return hostAllocations;
        }

		public bool IsEnableView
		{
			// Any reservation ID of zero or below counts as no selection.
			get { return Presenter.SelectedReservationId > 0; }
		}
    }
}
