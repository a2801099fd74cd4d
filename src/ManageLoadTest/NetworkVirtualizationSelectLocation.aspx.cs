/*
 * Code-behind for a dialog that turns a virtual location on or off for either a group or a host
 * and lets the user pick one location from a grid. The query string chooses the target: a
 * non-empty groupName means the group; otherwise hostId names the host. On first load, the radio
 * list and the hidden usage flag are set from whether that target already has a location name, and
 * DataBound then preselects the matching grid row. OK writes the selected row's Name, or empty
 * text, back to the target and runs the client saveAndClose script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class NetworkVirtualizationSelectLocation : ManageLoadTestBase
    {
        /// <summary>
        /// True once SelectedIndexChanged has run in the current request, and ItemCommand clears
        /// the existing selection only while it is still false. Being an instance field, it starts
        /// false on every request.
        /// </summary>
        private bool _indexChanged;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Grid settings are applied after the base init, so they are in place before Page_Load
            // and data binding.
            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.Skin = "HPX";
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RegisterJavaScriptAndSkins();
                // Location data is refreshed only on first load, not on postbacks.
                LoadTestObject.LocationManager.ReloadNetworkVirtualizationData();
                // The branch further down sets Enabled again in the same request.
                btnOk.Enabled = false;
                
                HostBase host = LoadTestObject.HostManager.GetHost(HostId);
                Group tempGroup = LoadTestObject.GroupsData.getGroupDataByName(GroupName);

                // Usage counts as on when either the group or the host has a non-blank name. For
                // example, a group named "X" gives "Use" and 1, while a whitespace-only name
                // counts as none.
                if ((tempGroup != null && !String.IsNullOrWhiteSpace(tempGroup.VirtualLocationName)) ||
                    (host != null && !String.IsNullOrWhiteSpace(host.VirtualLocationName)))
                {
                    radioListStates.SelectedValue = "Use";
                    // GetSelectedLocationName reads this hidden value, not the radio list, so it
                    // must be 1 for a chosen row to be saved.
                    HidLocationUsageEnabled.Value = "1";
                }
                else
                {
                    radioListStates.SelectedValue = "DoNotUse";
                    HidLocationUsageEnabled.Value = "0";
                }
            }

            // Runs on every request, postbacks included. A test that is versioned but not checked
            // out locks the radio items and shows a disabled OK; otherwise OK is shown unless the
            // test is read-only.
            if (IsVersionAndCheckedIn)
            {
                foreach (ListItem item in radioListStates.Items)
                {
                    item.Enabled = false;
                }
                btnOk.Enabled = false;
                btnOk.Visible = true;
            }
            else
            {
                btnOk.Enabled = true;
                btnOk.Visible = !LoadTestObject.IsReadOnly;
            }
        }

        private void RegisterJavaScriptAndSkins()
        {

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "NetworkVirtualizationSelectLocation.aspx.js", ResolveUrl("~/ManageLoadTest/NetworkVirtualizationSelectLocation.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetListDataSource();
        }

        protected IEnumerable<object> GetListDataSource()
        {
            return LoadTestObject.LocationManager.GetVirtualLocations();
        }

        protected string GetSelectedLocationName()
        {
            // Gives empty text when usage is off or no row is selected, so OK then clears the
            // stored name. With several rows selected, only the first is used.
            if (HidLocationUsageEnabled.Value.Equals("1") && GridViewControl.MasterTableView.GetSelectedItems().Count() > 0)
            {
                return ((GridEditableItem)GridViewControl.MasterTableView.GetSelectedItems().ElementAt(0))["Name"].Text;
            }
            else
            {
                return "";
            }

        }
        
        protected void btnOk_OnClick(object sender, EventArgs e)
        {
            // Same target rule as Page_Load. If the group or host is not found, nothing is stored,
            // but the close script still runs.
            if (IsOpenedFromGroupsGrid)
            {
                Group tempGroup = LoadTestObject.GroupsData.getGroupDataByName(GroupName);
                if (tempGroup != null)
                {
                    tempGroup.VirtualLocationName = GetSelectedLocationName();
                }
            }
            else
            {
                HostBase host = LoadTestObject.HostManager.GetHost(HostId);
                if (host != null)
                {
                    host.VirtualLocationName = GetSelectedLocationName();
                }
            }
            

            // A fresh Guid key keeps this registration from being merged with an earlier one of
            // the same type.
            ScriptManager.RegisterStartupScript(
                    this, Page.GetType(), Guid.NewGuid().ToString(), "saveAndClose();", true);
        }

        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close();", true);
        }

        protected RadGrid GridViewControl
        {
            get { return gridLocations; }
        }
        protected bool IsOpenedFromGroupsGrid
        {
            get { return !String.IsNullOrEmpty(GroupName); }
        }

        protected string GroupName
        {
            get
            {
                // A missing groupName yields empty text, which makes IsOpenedFromGroupsGrid false.
                return HttpContext.Current.Request.QueryString["groupName"] == null
                           ? ""
                           : HttpContext.Current.Request.QueryString["groupName"];
            }
        }

        protected int HostId
        {
            get
            {
                // A missing hostId yields -1, and non-numeric text makes int.Parse throw a
                // FormatException.
                return HttpContext.Current.Request.QueryString["hostId"] == null
                           ? -1
                           : int.Parse(HttpContext.Current.Request.QueryString["hostId"]);
            }
        }

        protected void GridViewControl_DataBound(object sender, EventArgs e)
        {
            string locationName = null;
            if (IsOpenedFromGroupsGrid)
            {
                Group tempGroup = LoadTestObject.GroupsData.getGroupDataByName(GroupName);
                if (tempGroup != null)
                {
                    locationName = tempGroup.VirtualLocationName;
                }
            }
            else
            {
                HostBase host = LoadTestObject.HostManager.GetHost(HostId);
                if (host != null)
                {
                    locationName = host.VirtualLocationName;
                }
            }
            

            // Only the first row whose Name equals the stored name exactly (ordinal,
            // case-sensitive) is selected. Items whose DataItem is not a VirtualLocation are
            // skipped.
            GridDataItemCollection gridDataItems = GridViewControl.MasterTableView.Items;
            if (!String.IsNullOrEmpty(locationName))
            {
                foreach (GridItem item in gridDataItems)
                {
                    VirtualLocation row = item.DataItem as VirtualLocation;
                    if (row != null && row.Name.Equals(locationName))
                    {
                        item.Selected = true;
                        break;
                    }
                }
            }

            
        }

        protected void GridViewControl_ItemCommand(object sender, GridCommandEventArgs e)
        {
            // On any grid command, drops the first selected item unless the selection changed
            // during this request.
            if (!_indexChanged && GridViewControl.MasterTableView.GetSelectedItems().Length > 0)
            {
                GridViewControl.MasterTableView.GetSelectedItems()[0].Selected = false;
            }
        }

        protected void GridViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            _indexChanged = true;
        }

        public bool IsVersionAndCheckedIn
        {
            get
            {

                // Run-time dialogs are never treated as locked.
                if (IsRunTime)
                {
                    return false;
                }
                return VcHelper.IsVersioned(LoadTestObject.LT) && !VcHelper.IsCheckedOut(LoadTestObject.LT);
            }
        }

        private bool IsRunTime
        {
            // Request[...] searches the query string, form, cookies and server variables, and only
            // the exact text "1" counts.
            get { return Request["isRunTime"] == "1"; }
        }
    }
}
