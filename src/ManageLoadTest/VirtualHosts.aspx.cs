/*
 * Shows a dialog for choosing which numbered virtual hosts belong to one load-test group,
 * identified by the groupIndex request value. Each request rebuilds a table with one row per host
 * number, from 1 up to the highest known index. Each row has a posting-back checkbox and a
 * terminal-services button. On a checkbox change, Select All or Clear All, updateHostsChecks adds
 * or removes hosts in the group to match the checkboxes. The host list from the first load is kept
 * in ViewState so Cancel can restore it before closing the window.
 */
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.General;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class VirtualHosts : ManageLoadTestBase
    {
        /// <summary>
        /// updateHostsChecks finds each row's controls by rebuilding these IDs from the host name,
        /// so the IDs must match those produced in CreateHostsTable.
        /// </summary>
        private readonly string HOST_CHECKBOX_ID_PREFIX = "chk_";
        private readonly string HOST_BUTTON_ID_SUFFIX = "_host";

        private readonly string TOOLTIP_TERMINAL = "Terminal Services";
        /// <summary>
        /// Filled with the group index and host name. For example, group 2 gives
        /// openTerminalServices('2','&lt;host name&gt;');.
        /// </summary>
        private readonly string TERMINAL_SERVICES_WINDOW = "openTerminalServices('{0}','{1}');";
        /// <summary>
        /// This is the minimum number of rows shown. It is also the limit above which the hidden
        /// host count is used without rescanning the hosts.
        /// </summary>
        private readonly int defaultVirtualHostsValue = 6;

        private readonly string CSS_TERMINAL_BUTTON = "bu_properties";  
        private readonly string CSS_TERMINAL_BUTTON_DISABLED = "bu_properties_dis";  
        
        /// <summary>
        /// Set in Page_Load before postback event handlers run, so updateHostsChecks and
        /// btnCancel_Click see the current group.
        /// </summary>
        private int groupIndex;

        protected Table listVHosts;
        protected Button btnSelectAll;
        protected Button btnClearAll;
        protected Button btnAddHost;
        protected Label lblWhatIsLG;
        protected Label lblDescription;
        protected Button btnOk;
        protected Button btnCancel;
        protected HiddenField lblHostNumber;
        protected Button btnRefresh;
        protected UpdatePanel listVHostsUpdatePanel;

        protected string scrollOverflowY = "none";

        protected void Page_Load(object sender, EventArgs e)
        {
            // The dynamic rows are recreated on every request, postbacks included. This way the
            // checkboxes exist with the same IDs when their posted state is loaded and
            // CheckedChanged is raised.
            CreateHostsTable();
            CurrentMaster.Body.Style.Add("margin-top", "0px");

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", this.ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "VirtualHosts.aspx.js", this.ResolveUrl("~/ManageLoadTest/VirtualHosts.aspx.js"));

            groupIndex = getGroupIndex();

            if (!Page.IsPostBack)
            {
                // The backup is taken only on the first request. Later postbacks carry it through
                // ViewState, which needs the stored objects to be serializable.
                ICollection<HostBase> hostBased = new System.Collections.ObjectModel.Collection<HostBase>();
                foreach (var host in LoadTestObject.GroupsData.getGroupDataByIndex(groupIndex).Hosts)
                {
                    hostBased.Add(host);
                }

                ViewState["hostBackup"] = hostBased;
            }
        }

        private void CreateHostsTable()
        {
            TableRow tr = new TableRow();
            tr.CssClass = "header";

            TableCell cell = new TableCell();
            cell.Width = Unit.Pixel(30);
            cell.Attributes.Add("align", "center");
            tr.Controls.Add(cell);

            cell = new TableCell();
            cell.Text = "Name:";
            tr.Controls.Add(cell);

            cell = new TableCell();
            cell.Width = Unit.Pixel(40);
            cell.Attributes.Add("align", "center");
            tr.Controls.Add(cell);

            listVHosts.Rows.Add(tr);

            int numOfElements = getHighestVHostIndex();

            for (int i = 0; i < numOfElements; ++i)
            {
                string hostName = getVHostPrefix() + (i + 1);

                tr = new TableRow();
                tr.CssClass = "even";

                cell = new TableCell();
                CheckBox chkOfHost = new CheckBox();
                chkOfHost.ID = HOST_CHECKBOX_ID_PREFIX + hostName;
                chkOfHost.AutoPostBack = true;
                chkOfHost.CheckedChanged += new EventHandler(chk_CheckedChanged);

                // The initial state comes from the model: a host with this exact name in the group
                // means the row is checked. The terminal button is enabled only for checked rows.
                chkOfHost.Checked = LoadTestObject.GroupsData.getHostDataByIndex(getGroupIndex(), hostName) != null;

                cell.Controls.Add(chkOfHost);
                tr.Controls.Add(cell);

                cell = new TableCell();
                cell.Text = hostName;
                tr.Controls.Add(cell);

                cell = new TableCell();
                Button buttonOfHost = new Button();
                buttonOfHost.ID = hostName + HOST_BUTTON_ID_SUFFIX;
                buttonOfHost.ToolTip = TOOLTIP_TERMINAL;
                buttonOfHost.OnClientClick = string.Format(TERMINAL_SERVICES_WINDOW, getGroupIndex(), hostName);
                buttonOfHost.Enabled = chkOfHost.Checked; 
                if (buttonOfHost.Enabled)
                {
                    buttonOfHost.CssClass = CSS_TERMINAL_BUTTON;  
                }
                else
                {
                    buttonOfHost.CssClass = CSS_TERMINAL_BUTTON_DISABLED;
                }
                cell.Controls.Add(buttonOfHost);
                tr.Controls.Add(cell);
                listVHosts.Rows.Add(tr);
            }
            DisplayScroll(numOfElements);
        }

        /// <summary>
        /// Returns the number of host rows. A hidden count above 6 is returned as is. Otherwise the
        /// group's host names are scanned for their number, and the result is raised to at least 6
        /// and written back to the hidden field. Example: an empty field and hosts numbered 2 and 9
        /// give 9, stored as "9", so the next postback returns 9 without scanning.
        /// </summary>
        private int getHighestVHostIndex()
        {
            int groupIndex = getGroupIndex();
            Group group = LoadTestObject.GroupsData.getGroupDataByIndex(groupIndex);
            int highest;
            Int32.TryParse(lblHostNumber.Value, out highest);

            if (highest > defaultVirtualHostsValue)
            {
                return highest;
            }

            int index;

            foreach (HostBase host in group.Hosts)
            {
                // TrimStart removes every leading character that appears in the prefix, not the
                // prefix as a whole string. A remainder that is not a number leaves index at 0,
                // which never raises highest.
                Int32.TryParse(host.Name.TrimStart(getVHostPrefix().ToCharArray()), out index);

                if (index > highest)
                {
                    highest = index;
                }
            }

            if (highest < defaultVirtualHostsValue)
            {
                highest = defaultVirtualHostsValue;
            }

            lblHostNumber.Value = highest.ToString();

            return highest;
        }

        private int getGroupIndex()
        {
            // Convert.ToInt32 gives 0 when groupIndex is absent from the request.
            return Convert.ToInt32(Request["groupIndex"]);
        }

        /// <summary>
        /// Makes the group match the checkboxes. A checked row with no host of that name gets a new
        /// VirtualHost, and an unchecked row that has one loses it. The row's button is enabled or
        /// disabled to match. Hosts numbered beyond the row count are left unchanged.
        /// </summary>
        private void updateHostsChecks()
        {
            Group group = LoadTestObject.GroupsData.getGroupDataByIndex(groupIndex);
            int numOfElements = getHighestVHostIndex();

            for (int i = 0; i < numOfElements; ++i)
            {
                string hostName = getVHostPrefix() + (i + 1);
                CheckBox chkOfHost = (CheckBox)listVHosts.FindControl(HOST_CHECKBOX_ID_PREFIX + hostName);
                Button buttonOfHost = (Button)listVHosts.FindControl(hostName + HOST_BUTTON_ID_SUFFIX);
                HostBase hostBase = LoadTestObject.GroupsData.getHostDataByIndex(groupIndex, hostName);

                if (chkOfHost.Checked)
                {
                    if (hostBase == null)
                    {
                        HostBase host = new VirtualHost();
                        host.Name = hostName;
                        group.Hosts.Add(host);
                    }
                    buttonOfHost.Enabled = true;
                    buttonOfHost.CssClass = CSS_TERMINAL_BUTTON;  
                }
                else
                {
                    if (hostBase != null)
                    {
                        group.Hosts.Remove(hostBase);
                    }
                    buttonOfHost.Enabled = false;
                    buttonOfHost.CssClass = CSS_TERMINAL_BUTTON_DISABLED;
                }
            }
        }

        private string getVHostPrefix()
        {
            return LoadTestObject.GroupsData.GetVirtualHostPrefix();
        }

        private void chk_CheckedChanged(object sender, EventArgs e)
        {
            updateHostsChecks();
        }

        /// <summary>
        /// Select All and Clear All do not change the checkboxes here. They only make the model
        /// match the checkbox states as posted.
        /// </summary>
        protected void btnSelectAll_Click(object sender, EventArgs e)
        {
            updateHostsChecks();
        }

        protected void btnClearAll_Click(object sender, EventArgs e)
        {
            updateHostsChecks();
        }

        /// <summary>
        /// Replaces the group's hosts with the list captured on the first load, then closes the
        /// dialog through client script. A new GUID key keeps this script block distinct from any
        /// already registered.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Group group = LoadTestObject.GroupsData.getGroupDataByIndex(groupIndex);
            ICollection<HostBase> hostBacked = (ICollection<HostBase>)ViewState["hostBackup"];

            group.Hosts.Clear();

            foreach (HostBase host in hostBacked)
            {
                group.Hosts.Add(host);
            }

            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "closeWindow();", true);
        }

        private void DisplayScroll(int numOfElements)
        {
            const int maxElemntsInScrollMode = 7;

            // More than 7 rows switches the list to scrolling. For example, the default 6 rows
            // leave the value empty, while 9 rows give "scroll".
            if (numOfElements > maxElemntsInScrollMode)
            {
                scrollOverflowY = "scroll";
            }
            else
            {
                scrollOverflowY = "";
            }

            // DataBind re-evaluates the page's binding expressions after scrollOverflowY is set.
            DataBind();
        }
    }
}
