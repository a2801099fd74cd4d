/*
 * Edits the controller demand, which is always the first entry of the session "DemandsList". The
 * user chooses a generic controller (radio index 0) or a specific controller host (index 1) from a
 * grid of hosts whose purpose contains "Controller". A checkbox adds the load generator purpose.
 * Page_Load and OnPreRender keep the checkbox, the grid and the OK button in step with the radio
 * choice on every request. btnOK_Click builds the new demand, puts it in place of entry 0, and
 * notifies the opener before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.UserControls;
using Telerik.Web.UI;
using Filter = IXVEVO.PC.Web.Presentation.Impl.Filter;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots
{
    public partial class SelectController : iPCPage
    {
        /// <summary>
        /// Cell index holding the host name in each gridControllers row; it must match the grid's
        /// column layout.
        /// </summary>
        private const int GRID_NAME_COLUMN = 3;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Default);

                // On the first request the radio reflects the stored demand: Generic selects index
                // 0, any other type selects index 1.
                radioList.SelectedIndex = Demands[0].Type == DemandType.Generic ? 0 : 1;
                // A demand with two purposes was saved with the combined controller and load
                // generator reservation, so the checkbox starts checked.
                if(Demands[0].Purposes.Count == 2)
                {
                    reserveControlerAndLG.Checked = true;
                }

            }

            reserveControlerAndLG.Enabled = (radioList.SelectedIndex == 1);
            // OK is allowed for a generic choice, or for a specific choice only once a grid row is
            // selected; e.g. index 1 with no selection disables it.
            btnOK.Enabled = radioList.SelectedIndex == 0 || (radioList.SelectedIndex == 1 && GridViewControl.MasterTableView.GetSelectedItems().Any());  
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Pre-selection from the stored FilterString runs only on the first request and only
            // for a specific-host demand, so later user choices are not overwritten.
            if (!IsPostBack && Demands[0].Type == DemandType.SpecificHost)
            {
                foreach (GridDataItem dataItem in GridViewControl.MasterTableView.Items)
                {
                    if (dataItem.Cells[GRID_NAME_COLUMN].Text == Demands[0].FilterString)
                    {
                        dataItem.Selected = true;
                    }
                }
            }
            GridViewControl.Enabled = true;
            GridViewControl.ClientSettings.Selecting.AllowRowSelect = true;
            // Unless the radio value is "Specific", the grid is disabled, its selection cleared
            // and client row selection turned off.
            if (radioList.SelectedValue != "Specific")
            {
                GridViewControl.Enabled = false;
                GridViewControl.MasterTableView.ClearSelectedItems();
                GridViewControl.ClientSettings.Selecting.AllowRowSelect = false;
            }
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            Presenter.GetHostsPresenter().SetFilter(new Filter(FilterMode.CHANGE_SEARCH_FILTER), null);
            IHostsTotals hostsTotals;
            var hosts = Presenter.GetHostsPresenter().Get(out hostsTotals);
            // Only hosts whose purpose text contains "Controller" are offered, after the
            // presenter's search filter has been reset.
            GridViewControl.DataSource = hosts.Where(a => a.Purpose.Contains("Controller"));
        }

        /// <summary>
        /// Get the grid control
        /// </summary>
        protected RadGrid GridViewControl
        {
            get
            {
                return gridControllers;
            }
        }

        /// <summary>
        /// Builds a short label from the host purpose flags: combinations give forms such as
        /// "C+DP", and a single flag gives its full name. If no flag matches, the raw Purposes text
        /// is used, and a null input returns an empty string.
        /// </summary>
        protected string GetHostPurpose(object purpose)
        {
            string hostPurposeStr = string.Empty;
            if (purpose != null)
            {
                HostPurposes hostPurpose = new HostPurposes(purpose.ToString());

                // Is this a combination of 2 or 3 ?
                if (hostPurpose.IsController && hostPurpose.IsLoadGenerator && hostPurpose.IsDataProcessor)
                {
                    hostPurposeStr = "C+LG+DP";
                }

                else if (hostPurpose.IsController && hostPurpose.IsDataProcessor)
                {
                    hostPurposeStr = "C+DP";
                }

                else if (hostPurpose.IsController && hostPurpose.IsLoadGenerator)
                {
                    hostPurposeStr = "C+LG";
                }

                else if (hostPurpose.IsLoadGenerator && hostPurpose.IsDataProcessor)
                {
                    hostPurposeStr = "LG+DP";
                }

                // This is not a combination, so general it is
                else
                {
                    if (hostPurpose.IsController)
                    {
                        hostPurposeStr = "Controller";
                    }
                    if (hostPurpose.IsLoadGenerator)
                    {
                        hostPurposeStr = "Load Generator";
                    }
                    if (hostPurpose.IsDataProcessor)
                    {
                        hostPurposeStr = "Data Processor";
                    }
                }

                if (string.IsNullOrEmpty(hostPurposeStr))
                {
                    hostPurposeStr = hostPurpose.Purposes;
                }
            }
            return hostPurposeStr;
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            IDemandApi demand = new DemandApi();
            // The checkbox decides the demand's shape: checked gives Controller plus LoadGenerator
            // with IsSystemDemand true, unchecked gives Controller alone with IsSystemDemand
            // false.
            if (reserveControlerAndLG.Checked)
            {
                demand = new DemandApi
                {
                    Type = radioList.SelectedIndex == 1 && GridViewControl.SelectedItems.Count > 0 ? DemandType.SpecificHost : DemandType.Generic,
                    Purposes = new List<DemandPurpose>()
                    {
                        DemandPurpose.Controller,
                        DemandPurpose.LoadGenerator
                    },
                    IsSystemDemand = true,
                    FilterString = radioList.SelectedIndex == 1 && GridViewControl.SelectedItems.Count > 0 ?((GridDataItem)GridViewControl.SelectedItems[0]).Cells[GRID_NAME_COLUMN].Text : "",
                    Context = radioList.SelectedIndex == 1 && GridViewControl.SelectedItems.Count > 0 ?((GridDataItem)GridViewControl.SelectedItems[0]).Cells[GRID_NAME_COLUMN].Text : "Dedicated",
                    Amount = 1
                };
            }
            else
            {
                demand = new DemandApi
                {
                    Type = radioList.SelectedIndex == 1 && GridViewControl.SelectedItems.Count > 0 ? DemandType.SpecificHost : DemandType.Generic,
                    Purposes = new List<DemandPurpose>()
                    {
                        DemandPurpose.Controller
                    },
                    IsSystemDemand = false,
                    FilterString = radioList.SelectedIndex == 1 && GridViewControl.SelectedItems.Count > 0 ? ((GridDataItem)GridViewControl.SelectedItems[0]).Cells[GRID_NAME_COLUMN].Text : "",
                    Context = radioList.SelectedIndex == 1 && GridViewControl.SelectedItems.Count > 0 ? ((GridDataItem)GridViewControl.SelectedItems[0]).Cells[GRID_NAME_COLUMN].Text : "Dedicated",
                    Amount = 1
                };
            }

            // Entry 0 is removed and the new demand inserted at the same position, so the
            // controller demand keeps its place at the head of the list.
            Demands.RemoveAt(0);
            Demands.Insert(0, demand);

            // The opener is always told true, and the window then closes itself.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
                "if(window.opener){{window.opener.onCloseModelDialog(true);}} else if(dialogArguments){{dialogArguments.onCloseModelDialog(true);}} self.close();", true);
        }

        protected IList<IDemandApi> Demands
        {
            get
            {
                // The list is shared with the opener through session; the as-cast returns null for
                // a missing or differently typed entry.
                return (Session["DemandsList"] as IList<IDemandApi>);
            }
        }
    }
}
