/*
 * Builds two checkbox tables, one of virtual host names and one of the load test's groups, and
 * lets the user add or remove the checked hosts in the checked groups. Page_Load rebuilds both
 * tables on every request. The host rows are numbered from the virtual host prefix, up to a count
 * taken from the highest index already in use or from the number in hidVHostNumber. On an Add or
 * Remove click, ApplyUserChanges reads the semicolon-separated names in hidSelectedHosts and
 * hidSelectedGroups. It changes the Hosts collection of each matching group in
 * LoadTestObject.GroupsData, clears both hidden fields, and queues the client call applyHosts().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mercury.PC.RuntimeEnv;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.WebControls;
using ASPControls = AjaxControlToolkit;
using Telerik.Web.UI;
using IXVEVO.PC.LTOM.Model;
using System.Security.Principal;
using IXVEVO.PC.DataProcessor;
using IXVEVO.PC.RTS;
using IXVEVO.PC.SiS.Integration;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Model.API;
using IXVEVO.PC.BL;
using IXVEVO.PC.DataAPI.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.PC_Admin.Presentation;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.LTOM.Model.DesignViewConfigurationData;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Common.ExtEvent.Update;
using IXVEVO.PC.Topology.Model;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.Constants;
using IXVEVO.PC.DataAPI.Presentation.Conventions;
using IXVEVO.PC.API.Common;
using IXVEVO.PC.LTOM.Model.Components.ComponentsDataManipulators;
using IXVEVO.PC.Web.UI.UserSite.Trending;
using IXVEVO.PC.Web.UI.UserSite.API;
using Infragistics.Documents.Excel;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    /// <summary>
    /// Represents a screen to manage of virtual hosts groups in Load Test.
    /// </summary>
    public partial class VirtualHostsMultiple :  ManageLoadTestBase
    {
        #region Members

        /// <summary>
        /// Each checkbox ID is this prefix followed by the group or host name, so IDs stay distinct
        /// only while the names do.
        /// </summary>
        private readonly string GROUP_CHECKBOX_ID_PREFIX = "chkGroup_";
        private readonly string HOST_CHECKBOX_ID_PREFIX = "chkHost_";
        /// <summary>
        /// Lowest row count shown for hosts; GetHighestVHostIndex raises the highest found index to
        /// this value, but only inside its loop over groups.
        /// </summary>
        private readonly int DEFAULT_V_HOSTS_VALUE = 6;
        /// <summary>
        /// Protected so the page markup can read them; DisplayScroll overwrites them on every load
        /// with either "scroll" or an empty string.
        /// </summary>
        protected string hostsScrollOverflowY = "none";
        protected string groupsScrollOverflowY = "none";
        /// <summary>
        /// Chooses add (true) or remove (false) in UpdateHostToAllSelectedGroups; each button
        /// handler sets it right before ApplyUserChanges.
        /// </summary>
        private bool _isAddHostAction = true;

        private enum Scrollers
        {
            HostsSection,
            GroupsSection
        }

        public bool IsAddHostAction
        {
            get { return _isAddHostAction; }
            set { _isAddHostAction = value; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Triggered when the page is loaded.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CommonFunctionForMultipleHostsAssignment.js", ResolveUrl("~/ManageLoadTest/CommonFunctionForMultipleHostsAssignment.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CommonFunctionForMultipleActions.js", ResolveUrl("~/ManageLoadTest/CommonFunctionForMultipleActions.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "VirtualHostsMultiple.aspx.js", ResolveUrl("~/ManageLoadTest/VirtualHostsMultiple.aspx.js"));

            // Dynamically added controls are not kept between requests, so both tables are rebuilt
            // on every load, postbacks included. Load runs before the button click handlers, so
            // the rows show the groups as they were before the click.
            CreateHostsTable();
            CreateGroupsTable();
        }

        #region Create tables

        private void CreateHostsTable()
        {
            CreateHostTableHeader();
            CreateHostsTableBody();
        }
        private void CreateHostTableHeader()
        {
            TableRow headerRow = new TableRow();
            headerRow.CssClass = "header";

            TableCell tableCell = new TableCell();
            CheckBox chkBox = new CheckBox();
            chkBox.ID = "chkHostsEnableDisable";
            chkBox.Attributes["onclick"] = string.Format("EnableDisableHosts();");
            tableCell.Controls.Add(chkBox);
            tableCell.Width = Unit.Pixel(30);
            headerRow.Controls.Add(tableCell);

            tableCell = new TableCell();
            tableCell.Text = "Name";
            headerRow.Controls.Add(tableCell);

            TblVHosts.Rows.Add(headerRow);
        }

        private void CreateHostsTableBody()
        {
            var numOfVHosts = GetHighestVHostIndex();

            for (int i = 0; i < numOfVHosts; i++)
            {
                // Rows are 1-based: with a count of 3, the names are the prefix followed by 1, 2
                // and 3.
                var vhostName = getVHostPrefix() + (i + 1);
                TableRow tableRow = new TableRow();
                tableRow.CssClass = "even";

                TableCell tableCell = new TableCell();
                CheckBox chkBox = new CheckBox();
                chkBox.ID = HOST_CHECKBOX_ID_PREFIX + vhostName;
                chkBox.Attributes["onclick"] = string.Format("HostChkBoxCheckedChanged('{0}','{1}');", chkBox.ID, vhostName);
                tableCell.Controls.Add(chkBox);
                tableRow.Controls.Add(tableCell);

                tableCell = new TableCell();
                tableCell.Text = vhostName;
                tableRow.Controls.Add(tableCell);

                TblVHosts.Rows.Add(tableRow);
            }
            // Tells the client script how many host rows exist.
            this.hidHostsCount.Value = numOfVHosts.ToString();
            DisplayScroll(numOfVHosts, Scrollers.HostsSection);
        }

        private void CreateGroupsTable()
        {
            CreateGroupsTableHeader();
            CreateGroupsTableBody();
        }
        private void CreateGroupsTableHeader()
        {
            TableRow headerRow = new TableRow();
            headerRow.CssClass = "header";

            TableCell tableCell = new TableCell();
            CheckBox chkBox = new CheckBox();
            chkBox.ID = "chkGroupsEnableDisable";
            chkBox.Attributes["onclick"] = string.Format("EnableDisableGroups();");
            tableCell.Controls.Add(chkBox);
            tableCell.Width = Unit.Pixel(30);
            headerRow.Controls.Add(tableCell);

            tableCell = new TableCell();
            tableCell.Text = "Name";
            headerRow.Controls.Add(tableCell);

            TblGroups.Rows.Add(headerRow);
        }

        private void CreateGroupsTableBody()
        {
            ICollection<Group> groups = GetGroupsData();
            foreach (Group group in groups)
            {
                TableRow tableRow = new TableRow();
                tableRow.CssClass = "even";

                TableCell tableCell = new TableCell();
                CheckBox chkBox = new CheckBox();
                chkBox.ID = GROUP_CHECKBOX_ID_PREFIX + group.Name;
                // Group names come from the model, so they are escaped for the JavaScript string
                // arguments here and HTML-encoded for the cell text below.
                chkBox.Attributes["onclick"] = string.Format("GroupChkBoxCheckedChanged('{0}','{1}');", HttpUtility.JavaScriptStringEncode(chkBox.ID), HttpUtility.JavaScriptStringEncode(group.Name));
                tableCell.Controls.Add(chkBox);
                tableRow.Controls.Add(tableCell);

                tableCell = new TableCell();
                tableCell.Text = HttpUtility.HtmlEncode(group.Name);
                tableRow.Controls.Add(tableCell);

                TblGroups.Rows.Add(tableRow);
            }
            // The count is read again after the loop, so it always matches the number of rows just
            // added.
            this.hidGroupsCount.Value = groups.Count.ToString();
            DisplayScroll(groups.Count, Scrollers.GroupsSection);
        }

        #endregion

        #region buttons events

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            IsAddHostAction = false;
            ApplyUserChanges();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            IsAddHostAction = true;
            ApplyUserChanges();
        }

        #endregion
        #region Logic methods

        private void ApplyUserChanges()
        {
            AssociateHostsToGroups();
            CleanUserSelection();
            // A fresh Guid key keeps this block from matching an earlier registration that used
            // the same type and key, so applyHosts() is emitted on every click.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "applyHosts();", true);
        }

        private void AssociateHostsToGroups()
        {
            // Nothing is selected, so no group is touched; the selection is still cleared and
            // applyHosts() still runs.
            if (string.IsNullOrEmpty(this.hidSelectedHosts.Value))
            {
                return;
            }

            // Each host is applied to every selected group, so for 2 hosts and 3 groups there are
            // 6 add or remove attempts.
            var selectedHosts = this.hidSelectedHosts.Value.Split(';');
            foreach (var hostName in selectedHosts)
            {
                UpdateHostToAllSelectedGroups(hostName);
            }
        }

        private void CleanUserSelection()
        {
            this.hidSelectedHosts.Value = string.Empty;
            this.hidSelectedGroups.Value = string.Empty;
        }

        private void UpdateHostToAllSelectedGroups(string hostName)
        {
            if (string.IsNullOrEmpty(this.hidSelectedGroups.Value))
            {
                return;
            }

            var selectedGroups = this.hidSelectedGroups.Value.Split(';');
            // The loop runs over the model's groups, not over the selection, so a selected name
            // that matches no group is ignored.
            var groups = LoadTestObject.GroupsData.Groups;
            foreach (var group in groups)
            {
                if (IsItemInList(selectedGroups, group.Name))
                {
                    if (IsAddHostAction)
                    {
                        AddHostToGroup(group, hostName);
                    }
                    else
                    {
                        RemoveHostFromGroup(group, hostName);
                    }
                }
            }

        }

        private void AddHostToGroup(Group group, string hostname)
        {
            // Skips a name the group already holds, so adding the same host twice leaves one
            // entry.
            if (!IsHostExistsOnGroup(group, hostname))
            {
                var host = new VirtualHost() { Name = hostname };
                group.Hosts.Add(host);
            }
        }

        private void RemoveHostFromGroup(Group group, string hostName)
        {
            // Uses the first host whose name matches exactly; when none matches, the group is left
            // unchanged.
            HostBase host = GetHostByName(group, hostName);
            if (host != null)
            {
                group.Hosts.Remove(host);
            }
        }

        private HostBase GetHostByName(Group group, string hostname)
        {
            HostBase host = null;
            // Names are compared with ordinal, case-sensitive equality; the result is null when
            // nothing matches.
            foreach (HostBase item in group.Hosts)
            {
                if (item.Name == hostname)
                {
                    host = item;
                    break;
                }
            }
            return host;
        }

        private bool IsHostExistsOnGroup(Group group, string hostname)
        {
            foreach (var item in group.Hosts)
            {
                if (item.Name == hostname)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for a null list; otherwise returns true on the first exact, case-sensitive
        /// match.
        /// </summary>
        private bool IsItemInList(string[] list, string item)
        {
            if (list == null)
            {
                return false;
            }

            var isFound = false;
            foreach (var listItem in list)
            {
                if (listItem == item)
                {
                    isFound = true;
                    break;
                }
            }
            return isFound;
        }


        #endregion
        #region data source

        private ICollection<Group> GetGroupsData()
        {
            return LoadTestObject.GroupsData.Groups;
        }

        private string getVHostPrefix()
        {
            return LoadTestObject.GroupsData.GetVirtualHostPrefix();
        }

        private int GetHighestVHostIndex()
        {
            var highestIndex = 0;
            var currentIndex = 0;
            foreach (var group in LoadTestObject.GroupsData.Groups)
            {
                foreach (var host in group.Hosts)
                {
                    // TrimStart removes any leading characters found anywhere in the prefix, not
                    // the prefix as one string. A name made of the prefix followed by 12 gives 12;
                    // a name that does not parse leaves currentIndex at 0.
                    Int32.TryParse(host.Name.TrimStart(getVHostPrefix().ToCharArray()), out currentIndex);
                    if (currentIndex > highestIndex)
                    {
                        highestIndex = currentIndex;
                    }
                }

                // Applied once for each group, so whenever at least one group exists the result is
                // at least 6. With no groups, highestIndex stays 0.
                if (highestIndex < DEFAULT_V_HOSTS_VALUE)
                {
                    highestIndex = DEFAULT_V_HOSTS_VALUE;
                }
            }
            var userInput = 0;
            var numOfVHosts = 0;
            // The user's number wins only if it is larger. With hosts up to index 10, an input of
            // 12 gives 12 rows. An input of 5 gives 10 rows, and the hidden field is rewritten to
            // 10.
            Int32.TryParse(hidVHostNumber.Value, out userInput);
            if (userInput > highestIndex)
            {
                numOfVHosts = userInput;
            }
            else
            {
                this.hidVHostNumber.Value = highestIndex.ToString();
                numOfVHosts = highestIndex;
            }

            return numOfVHosts;
        }
        #endregion
        #region view logic
        private void DisplayScroll(int numOfElements, Scrollers section)
        {
            var overflowY = string.Empty;
            // Nine or more rows turn on vertical scrolling; eight or fewer set an empty value.
            if (numOfElements > 8)
            {
                overflowY = "scroll";
            }

            if (section == Scrollers.HostsSection)
            {
                hostsScrollOverflowY = overflowY;
            }
            else
            {
                groupsScrollOverflowY = overflowY;
            }

            // Binds the whole page after the field is set; this runs once per table, so twice per
            // load.
            this.DataBind();
        }
        #endregion
        #endregion
    }
}
