/*
 * Lets the user choose load generator hosts and writes them as specific-host demands into the
 * demand list kept in session under "DemandsList". The grid lists only hosts whose purpose text
 * contains "Load Generator". Without a demandIndex query parameter, every selected row is appended
 * as a new demand. With one, the dialog allows a single selection, pre-selects the row matching
 * that demand's FilterString, and replaces the demand at that index. The OK handler then calls
 * onCloseModelDialog on the opener or on dialogArguments, passing whether this was an edit, and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Telerik.Web.UI;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.UserControls;
using Filter = IXVEVO.PC.Web.Presentation.Impl.Filter;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots
{
    public partial class AddSpecificLG : iPCPage
    {
        /// <summary>
        /// Index into each grid row's Cells collection where the host name is read; it must match
        /// the column layout of gridLgs in the markup.
        /// </summary>
        private const int GRID_NAME_COLUMN = 4 ;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Default);

                if (!string.IsNullOrEmpty(DemandIndex))
                {
                    // In edit mode only one demand is replaced, so multi-row selection is turned
                    // off.
                    GridViewControl.AllowMultiRowSelection = false;
                }

            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (!string.IsNullOrEmpty(DemandIndex))
            {
                foreach (GridDataItem dataItem in GridViewControl.MasterTableView.Items)
                {
                    // The row whose name cell equals the edited demand's FilterString is marked
                    // selected; other rows are left as they are.
                    if (dataItem.Cells[GRID_NAME_COLUMN].Text == Demands[int.Parse(DemandIndex)].FilterString)
                    {
                        dataItem.Selected = true;
                    }
                }
            }
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Resets the hosts presenter's search filter before fetching, so the list is taken
            // unfiltered; the totals output is not used.
            Presenter.GetHostsPresenter().SetFilter(new Filter(FilterMode.CHANGE_SEARCH_FILTER), null);
            IHostsTotals hostsTotals;
            var hosts = Presenter.GetHostsPresenter().Get(out hostsTotals);
            GridViewControl.DataSource = hosts.Where(a => a.Purpose.Contains("Load Generator"));

        }
        /// <summary>
        /// Get the grid control
        /// </summary>
        protected RadGrid GridViewControl
        {
            get
            {
                return gridLgs;
            }
        }
        /// <summary>
        /// Turns a raw purpose string into a short label: all three flags give "C+LG+DP",
        /// controller with load generator gives "C+LG", and so on. The else branch is reached with
        /// at most one flag set, so it yields a single full name. With no flag set it falls back to
        /// the raw Purposes text, and a null purpose gives an empty string.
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
            bool isEdit = !string.IsNullOrEmpty(DemandIndex);

            // With no row selected the list is unchanged but the dialog still closes. In edit mode
            // each selected row replaces the same index, so the last one processed remains.
            foreach (GridItem gridItem in GridViewControl.SelectedItems)
            {
                IDemandApi demand = new DemandApi
                {
                    Type = DemandType.SpecificHost,
                    Purposes = new List<DemandPurpose>()
                    {
                        DemandPurpose.LoadGenerator
                    },
                    FilterString = gridItem.Cells[GRID_NAME_COLUMN].Text,
                    Context = gridItem.Cells[GRID_NAME_COLUMN].Text,
                    IsSystemDemand = false,
                    Amount = 1
                };

                if (string.IsNullOrEmpty(DemandIndex))
                {
                    Demands.Add(demand);
                }
                else
                {
                    Demands.RemoveAt(int.Parse(DemandIndex));
                    Demands.Insert(int.Parse(DemandIndex), demand);
                }
            }

            // isEdit is lower-cased so it is emitted as a JavaScript boolean literal; the doubled
            // braces are format-string escapes for literal braces.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
                String.Format("if(window.opener){{window.opener.onCloseModelDialog({0});}} else if(dialogArguments){{dialogArguments.onCloseModelDialog({0});}} self.close();",
                    isEdit.ToString().ToLower()), true);

        }

        protected IList<IDemandApi> Demands
        {
            get
            {
                // The list is shared through session with the page that opened the dialog; the
                // as-cast yields null if the entry is missing or of another type.
                return (Session["DemandsList"] as IList<IDemandApi>);
            }
        }

        protected string DemandIndex
        {
            get
            {
                // Raw query text, parsed with int.Parse where it is used as a list index.
                return Request.QueryString["demandIndex"];
            }
        }



    }
}
