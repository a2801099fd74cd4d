/*
 * Copies run-time settings from one group to selected groups of the load test named by the "from"
 * request value. Page_Load reloads that test's groups on every request. On the first request it
 * fills the source combo and picks the target panels for the group named in the query or referrer.
 * The target grid rebuilds its rows through NeedDataSource from the source selected in the combo.
 * A source change is kept in ViewState for btnOk. btnOk copies the settings directly for JMETER
 * groups and through the RunTimeSettings business object for others, then tells the opener a
 * change was made and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class DuplicateRTSettings : ManageLoadTestBase
    {
        /// <summary>
        /// ViewState key for the source group picked in the combo.
        /// </summary>
        private const string SourceGroupName = "_SourceGroupName";
        ICollection<Group> groups;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Xmetro);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox), Skins.Xmetro);
            CurrentMaster.Body.Style.Add("margin-top", "0px");

            // Refreshed on every request, including postbacks, from the load test named by the
            // "from" request value.
            groups = this.GetLoadTestObject(this.Request["from"]).GroupDataBase.Groups;

            if (!Page.IsPostBack)
            {
                InitSourceGroups();
                // Called here only to set the panel visibility. Its list is discarded, and the
                // grid gets its rows through NeedDataSource.
                InitTargetGroups(this.GetGroupName());
            }

            this.HelpTopic = Resources.HELP_TOPIC_DUPLICATE_RUNTIME_SETTINGS;
        }

        /// <summary>
        ///  Init combo box with available source groups
        /// </summary>
        private void InitSourceGroups()
        {
            // With fewer than two groups there is no other group to copy to, so only the
            // no-duplication panel is shown.
            if (groups.Count < 2)
            {
                panelNoDuplication.Visible = true;
            }
            else
            {
                panelDuplicate.Visible = true;
                ddlSourceGroups.Items.Clear();
                foreach (var group in groups)
                {
                    var item = new RadComboBoxItem();
                    item.Value = group.Name;
                    item.Text = group.Name;
                    ddlSourceGroups.Items.Add(item);
                }
                // Preselects the group named in the query string or the referrer's query.
                ddlSourceGroups.SelectedValue = this.GetGroupName();
            }
        }

        /// <summary>
        /// Init grid with available groups which are able to be applied
        /// Group must to be non active and contain same protocol type
        /// </summary>
        private Collection<string> InitTargetGroups(string groupName)
        {
            var sourceGroup = this.GetLTObject().GroupDataBase.getGroupDataByName(groupName);
            var sourceProtocolType = sourceGroup.Script.ProtocolType;
            var result = new Collection<string>();
            var isRunning = false;

            foreach (var group in groups)
            {
                if (!group.IsRunning)
                {
                    Script s = group.Script;
                    // A target must have a non-empty protocol, a different name and the same
                    // protocol as the source. With source "A" on protocol "HTTP", group "B" on
                    // "HTTP" qualifies, but "A" itself and a "JMETER" group do not.
                    if (!string.IsNullOrEmpty(s.ProtocolType) && !group.Name.Equals(sourceGroup.Name) && s.ProtocolType.Equals(sourceProtocolType))
                    {
                        result.Add(group.Name);
                    }
                }
                else
                {
                    // Any running group sets the flag, even one that would not match the source.
                    isRunning = true;
                }
            }

            if (result.Count > 0)
            {
                panelTargetGroups.Visible = true;
                panelTargetNoGroups.Visible = false;
            }
            else
            {
                panelTargetNoGroups.Visible = true;
                panelTargetGroups.Visible = false;
            }
            if (isRunning)
            {
                // Appends to whatever text the label already holds.
                lblNoTargetGroups.Text += Translate("AppropriateGroupRunning");
            }

            return result;
        }

        protected void RadGridTargetGroups_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            var targetGroups = this.InitTargetGroups(ddlSourceGroups.SelectedValue);
            // Wraps each name in an object with a GroupName property, which btnOk reads back from
            // the grid's GroupName cell.
            this.RadGridTargetGroups.DataSource = targetGroups.Select(groupName => new { GroupName = groupName });
        }

        protected void ddlSourceGroups_IndexChanged(object sender, EventArgs e)
        {
            this.RadGridTargetGroups.Rebind();
            // Remembered so btnOk uses this source. If the combo never changes, btnOk falls back
            // to the group from the query or referrer.
            this.ViewState[SourceGroupName] = ddlSourceGroups.SelectedValue;
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            // Copying happens only when there are targets to show. The closing script at the end
            // runs either way.
            if (this.panelTargetGroups.Visible)
            {
                string rts;
                Group sourceGroup = null;
                var nameViewState = this.ViewState[SourceGroupName] as string;
                if (string.IsNullOrEmpty(nameViewState))
                {
                    sourceGroup = this.GetLTObject().GroupDataBase.getGroupDataByName(this.GetSourceGroup().Name);
                }
                else
                {
                    sourceGroup = this.GetLTObject().GroupDataBase.getGroupDataByName(nameViewState);
                }

                rts = sourceGroup.RunTimeSettings;
                // JMETER settings are copied to each selected group as the raw string, with no
                // run-logic merge.
                if (sourceGroup.Script.ProtocolType.Equals("JMETER"))
                {
                    foreach (GridDataItem item in this.RadGridTargetGroups.Items)
                    {
                        if (item.Selected)
                        {
                            this.GetLTObject().GroupDataBase.getGroupDataByName(((GridEditableItem)item)["GroupName"].Text).RunTimeSettings = rts;
                        }
                    }
                }
                else
                {
                    // Get rupliciate data from sourceGrpRTSNew in order to avoid changing sourceGroup (2 operations data stored in 1 Group object)
                    var sourceGrpRTSNew = new IXVEVO.PC.RTS.BL.RunTimeSettings(TypedSession.ExternalSessionID, sourceGroup.Script.ID, rts, sourceGroup.RunLogic, false);
                    // The settings string is taken from the business object rather than copied
                    // raw, together with the source's pacing data, which is applied to each target
                    // below.
                    rts = sourceGrpRTSNew.GetRunTimeSettingsData();
                    Dictionary<string, string> oRunLogicData = sourceGrpRTSNew.GetRunLogicPacingData();

                    foreach (GridDataItem item in this.RadGridTargetGroups.Items)
                    {
                        if (!item.Selected)
                        {
                            continue;
                        }

                        var targetGroup = this.GetLTObject().GroupDataBase.getGroupDataByName(((GridEditableItem)item)["GroupName"].Text);
                        // Assigned before the next line builds the target's business object,
                        // because that object reads targetGroup.RunTimeSettings. The target
                        // therefore starts from the source's settings but keeps its own run logic.
                        targetGroup.RunTimeSettings = rts;

                        var nTargetGrOld = new IXVEVO.PC.RTS.BL.RunTimeSettings(TypedSession.ExternalSessionID, targetGroup.Script.ID, targetGroup.RunTimeSettings, targetGroup.RunLogic, false);
                        // Only the pacing part of the source run logic is merged into the target;
                        // the rest of the target's run logic stays as it was.
                        nTargetGrOld.SetRunLogicPacingData(oRunLogicData);
                        string RunLogicData = nTargetGrOld.RunLogicData;
                        string RunTimeSettings = nTargetGrOld.GetRunTimeSettingsData();

                        targetGroup.RunLogic = RunLogicData;
                        targetGroup.RunTimeSettings = RunTimeSettings;
                    }
                }
            }

            // A new Guid key makes the script register on every click. It marks the opener page as
            // changed and closes the dialog on the next timer tick.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.changeWasMade(); setTimeout(function(){ GetRadWindow().Close() }, 0);", true);
        }

        #region Convenience Accessors

        private LoadTestObjectBase GetLTObject()
        {
            // Looks up the load test again from the "from" request value, the same source
            // Page_Load uses for groups.
            return this.GetLoadTestObject(this.Request["from"]);
        }

        private Group GetSourceGroup()
        {
            return this.GetLTObject().GroupDataBase.getGroupDataByName(this.GetGroupName());
        }

        /// <summary>
        /// Returns the "groupName" value from the query string. If that is absent, it returns the
        /// value from the referrer's query, decoded by ParseQueryString. With neither, it returns
        /// null.
        /// </summary>
        private string GetGroupName()
        {
            string unescapedQueryValue = null;

            if (this.Request.QueryString["groupName"] != null)
            {
                unescapedQueryValue = this.Request.QueryString["groupName"];
            }
            else if (this.Request.UrlReferrer != null)
            {
                unescapedQueryValue = HttpUtility.ParseQueryString(this.Request.UrlReferrer.Query)["groupName"];
            }

            return unescapedQueryValue;
        }
        #endregion
    }
}
