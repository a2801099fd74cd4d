/*
 * Dialog that copies one group's schedule settings onto the other groups the user selects in a
 * grid. On every request, Page_Load caches the scheduler data model and attaches a handler to its
 * SynchronizeVusersNumber event, which Page_Unload detaches. The first request fills the source
 * dropdown with every group and selects the one named by the "groupName" request value. The grid
 * gets its rows from NeedDataSource, which lists all groups except the source, and a change of
 * source rebinds it. OK and Apply both run CopySchedulerSettings and call a client refresh script;
 * Apply also deselects the grid rows.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using IXVEVO.LT.Logger;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Activation;
using IXVEVO.PC;
using IXVEVO.PC.BL;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.WebControls;
using SchedulerUI.SchedulerDataModel;
using Telerik.Web.UI;
using System.Diagnostics.CodeAnalysis;
using GroupData = SchedulerUI.SchedulerDataModel.GroupData;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class DuplicateScheduleSettingsMultiple : ManageLoadTestBase
    {
        #region data memebers

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DuplicateScheduleSettingsMultiple));
        /// <summary>
        /// Set in Page_Load on each request and used by Page_Unload to detach the same handler.
        /// </summary>
        private LTSchedulerData m_LTSchedulerData;
        #endregion


        #region override methods

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadGrid ), Skins.Office2007 );
            
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DuplicateScheduleSettingsMultiple.aspx.js", ResolveUrl("~/ManageLoadTest/DuplicateScheduleSettingsMultiple.aspx.js"));

            m_LTSchedulerData = LoadTestObject.Scheduler.PCSchedulerDataModel;
			// Attached on every request, so the matching detach in Page_Unload keeps handlers from
			// piling up on the model and keeps it from holding this page.
			m_LTSchedulerData.SynchronizeVusersNumber += m_LTSchedulerData_SynchronizeVusersNumber;

            if (!Page.IsPostBack)
            {
                FillSourceGroups(Request["groupName"]);
                FillTargetGroups();
            }

            HelpTopic = Properties.Resources.HELP_TOPIC_DUPLICATE_SCHEDULER_SETTINGS;
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            m_LTSchedulerData.SynchronizeVusersNumber -= m_LTSchedulerData_SynchronizeVusersNumber;
        }

        #endregion

        #region event handlers

        protected void ddlSourceGroup_IndexChanged(object sender, EventArgs e)
        {
            // Rebinding raises NeedDataSource, so the target list is rebuilt without the newly
            // chosen source.
            RadGridTargetGroups.Rebind();
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            CopySchedulerSettings();

			// OK passes true to the client refresh, while Apply passes false.
			ScriptManager.RegisterClientScriptBlock(this, GetType(), System.Guid.NewGuid().ToString(), "RefreshAfterDuplicateSchedulerSetting(true);", true);
        }

        protected void btnApply_Click(object sender, EventArgs e)
        {
            CopySchedulerSettings();
			ScriptManager.RegisterClientScriptBlock(this, GetType(), System.Guid.NewGuid().ToString(), "RefreshAfterDuplicateSchedulerSetting(false);", true);
			// Deselecting the rows means a later Apply copies only to newly chosen targets.
			ClearSelectedItems();
        }
        #endregion

		#region methods
		private void ClearSelectedItems()
		{
				foreach (GridDataItem item in RadGridTargetGroups.Items)
				{
					item.Selected = false;
				}
		}
        /// <summary>
        /// Each group name serves as both the text and the value of a dropdown item.
        /// </summary>
        private void FillSourceGroups(string groupName)
        {
            ddlSourceGroup.Items.Clear();
            foreach (var group in LoadTestObject.GroupsData.Groups)
            {
                ddlSourceGroup.Items.Add(group.Name);
            }
            ddlSourceGroup.SelectedValue = groupName;
        }

        /// <summary>
        /// Returns every group name except the selected source, or null when no source is selected.
        /// For example, groups A, B and C with source B give A and C.
        /// </summary>
        private Collection<string> FillTargetGroups()
        {
            string sourceGroup = ddlSourceGroup.SelectedValue;
            Collection<string> groups = new Collection<string>();

            if (string.IsNullOrEmpty(sourceGroup))
            {
                return null;
            }

            foreach (var group in LoadTestObject.GroupsData.Groups)
            {
                if (group.Name == sourceGroup)
                {
                    continue;
                }
                groups.Add(group.Name);
            }

            return groups;
        }

        protected void RadGridTargetGroups_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            var groups = FillTargetGroups();
            // FillTargetGroups returns null with no source group, so an empty list is bound then.
            RadGridTargetGroups.DataSource = (groups ?? new Collection<string>()).Select(groupName => new { GroupName = groupName });
        }

        /// <summary>
        /// Does nothing unless the test is scheduled by group, a source is selected and that source
        /// has a scheduler. For each selected row, it reads the group name from the GroupName cell
        /// and passes the target's scheduler, then the source's, to CopyGroupScheduler. Targets
        /// without a scheduler are skipped without logging.
        /// </summary>
        private void CopySchedulerSettings()
        {
            if (!LoadTestObject.Scheduler.IsScheduledByGroup())
            {
                return;
            }
            string sourceGroup = ddlSourceGroup.SelectedValue;
            if (string.IsNullOrEmpty(sourceGroup))
            {
                return;
            }

            GroupScheduler sourceGroupScheduler = GetGroupSchedulerByName(sourceGroup);
            if (sourceGroupScheduler == null)
            {
                _logger.Error(string.Format("Can not find group scheduler for source group [{0}]", sourceGroup));
                return;
            }

            GroupsScheduler schedulers = LoadTestObject.Scheduler.PCSchedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler;

            foreach (GridDataItem item in RadGridTargetGroups.Items)
            {
                if (item.Selected)
                {
                    string targetGroup = item["GroupName"].Text;
	
                    GroupScheduler targetGroupScheduler = GetGroupSchedulerByName(targetGroup);
                    if (targetGroupScheduler != null)
                    {
                        schedulers.CopyGroupScheduler(targetGroupScheduler, sourceGroupScheduler);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first scheduler of the active manual schedule whose group name equals
        /// groupName exactly, or null when there is none.
        /// </summary>
        private GroupScheduler GetGroupSchedulerByName(string groupName)
        {
            GroupScheduler sourceGroupScheduler = null;
            foreach (GroupScheduler groupScheduler in LoadTestObject.Scheduler.PCSchedulerDataModel.SchedulersData.ActiveManualScheduler.GroupsScheduler)
            {
                if (groupScheduler.GroupData.GroupName == groupName)
                {
                    sourceGroupScheduler = groupScheduler;
                    break;
                }
            }
            return sourceGroupScheduler;
        }

		/// <summary>
		/// Passes the new virtual user count for the named group on to the model's groups, but only
		/// in group scheduling.
		/// </summary>
		private void m_LTSchedulerData_SynchronizeVusersNumber(object sender, SynchronizeVusersNumberEventArgs e)
		{
			if (LoadTestObject.Scheduler.IsScheduledByGroup())
			{
				m_LTSchedulerData.Groups.ChangeGroupVusersQuantity(
                    e.Group.GroupName,
                    e.VusersAmount);
			}
		}

		#endregion methods
    }
}
