using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation.Workload.Api;
using IXVEVO.PC.Web.UI.UserSite.General;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    /// <summary>The groups that the workload page adds scripts to: the groups grid.</summary>
    public class GroupsGridGroupsAddedEventArgs : EventArgs
    {
        public GroupsGridGroupsAddedEventArgs(IList<GroupRow> groups)
        {
            Groups = groups;
        }

        public IList<GroupRow> Groups { get; private set; }
    }

    /// <summary>
    /// The test's groups, one row a group: its script, its Vusers (or share of them in percentage mode) and load
    /// generators. A group's name picks it as the edited group (and, when groups have their own schedules, the
    /// schedule shown); its box marks it for the toolbar's delete. Scripts chosen in the script tree become new groups.
    /// </summary>
    public partial class GroupsGridCntrl : ManageLoadTestUserControlBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(GroupsGridCntrl));

        protected UpdatePanel GroupsUpdatePanel;
        protected GridView GroupsGrid;

        public event EventHandler<GroupsGridGroupsAddedEventArgs> GroupsAdded;
        public event EventHandler SelectedGroupChanged;

        private IGroupsPresenter GroupsPresenter
        {
            get { return DLTPresenter.GetGroupsPresenter(); }
        }

        /// <summary>Each script chosen in the tree becomes a new group (named after it).</summary>
        public void OnScriptEntitySelectionApplied(object sender, Controls.EntitySelectionAppliedEventArgs e)
        {
            _logger.Entry("OnScriptEntitySelectionApplied");
            var added = new List<GroupRow>();
            int scriptId;
            foreach (var node in e.Selection)
            {
                if (!int.TryParse(node.Value, out scriptId))
                    continue;
                var row = GroupsPresenter.New();
                row.ScriptId = scriptId;
                row.ScriptName = node.Text;
                GroupsPresenter.Add(row);
                added.Add(row);
            }
            if (added.Count > 0)
            {
                GroupsPresenter.AddToSelectedRows(added);
                UIHelper.UpdateWasMade(this);
                if (GroupsAdded != null)
                    GroupsAdded(this, new GroupsGridGroupsAddedEventArgs(added));
            }
            UpdateGridPanel();
            _logger.Exit("OnScriptEntitySelectionApplied");
        }

        /// <summary>Deletes the groups marked in the grid (the edited group when none is marked).</summary>
        public void DeleteGroups()
        {
            var names = GroupsGrid.Rows.Cast<GridViewRow>()
                .Where(r => ((CheckBox)r.FindControl("chkSelected")).Checked)
                .Select(r => (string)GroupsGrid.DataKeys[r.RowIndex].Value)
                .ToList();
            if (names.Count == 0)
            {
                var edited = GroupsPresenter.GetEditedRow();
                if (edited != null)
                    names.Add(edited.GroupName);
            }
            if (names.Count == 0)
                return;
            GroupsPresenter.Delete(names);
            UIHelper.UpdateWasMade(this);
            UpdateGridPanel();
        }

        public void UpdateGridPanel()
        {
            GroupsUpdatePanel.Update();
        }

        protected void GroupsGrid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName != "SelectGroup")
                return;
            var row = GroupsPresenter.GetGroups().FirstOrDefault(g => g.GroupName == (string)e.CommandArgument);
            if (row == null)
                return;
            GroupsPresenter.SetEditedRow(row);
            if (LoadTestObject.Scheduler.IsScheduledByGroup())
                DLTPresenter.GetSchedulerPresenter().SetActiveGroup(row.GroupName);
            if (SelectedGroupChanged != null)
                SelectedGroupChanged(this, EventArgs.Empty);
        }

        protected void txtVusers_TextChanged(object sender, EventArgs e)
        {
            var box = (TextBox)sender;
            var row = (GridViewRow)box.NamingContainer;
            int vusers;
            if (!int.TryParse(box.Text, out vusers) || vusers < 0)
            {
                _logger.Error("txtVusers_TextChanged - not a number of Vusers: " + box.Text);
                return;
            }
            GroupsPresenter.UpdateVusers((string)GroupsGrid.DataKeys[row.RowIndex].Value, vusers);
            UIHelper.UpdateWasMade(this);
        }

        /// <summary>The Vusers are typed in the grid unless each group's schedule sets them (real-world schedule by group) or the test can't be changed.</summary>
        protected bool IsVusersEditable
        {
            get
            {
                var scheduler = LoadTestObject.Scheduler;
                return !LoadTestObject.IsReadOnly && !(scheduler.IsScheduledByGroup() && !scheduler.IsClassicMode);
            }
        }

        protected string VusersText(object dataItem)
        {
            var row = (GroupRow)dataItem;
            return (LoadTestObject.LT.IsPercentageMode ? row.VusersPercent : row.VusersNum).ToString();
        }

        protected bool IsEdited(object dataItem)
        {
            var edited = GroupsPresenter.GetEditedRow();
            return edited != null && edited.GroupName == ((GroupRow)dataItem).GroupName;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GroupsGrid.DataSource = GroupsPresenter.GetGroups();
            GroupsGrid.DataBind();
        }
    }
}
