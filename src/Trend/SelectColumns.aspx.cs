/*
 * Dialog that chooses which overview columns a trend report shows, split into general, workload
 * and performance groups. Each group has an available and a visible list box; item values are the
 * integer form of TrendOverviewColumn, and captions come from the GeneralList, WorkloadList and
 * PerformanceList dictionaries. The first request fills the boxes from the report. Each arrow
 * click moves the selected item between a group's two boxes and sets a hidden change flag, and
 * OnPreRender then sets arrow and OK states from the selections and that flag. OK rebuilds the
 * report's column list from the three visible boxes, saves it and asks the client to refresh the
 * properties tab.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class SelectColumns : TrendingBase
    {
       
        /// <summary>
        /// Loads initial visible and available columns lists.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "SelectColumns.aspx.js",
                this.ResolveUrl("~/Trend/SelectColumns.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js",
                this.ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", this.ResolveUrl("~/PCWeb/styles.css"), true);

            // Only on the first request; afterwards the list boxes keep their items through view
            // state and the arrow handlers edit them in place.
            if (!IsPostBack)
            {
                LoadReportColumns();
            }

            // Set on every request, not only the first.
            HelpTopic = Properties.Resources.HELP_SECTION_SELECT_COLUMNS;
        }

        /// <summary>
        /// Occure when selected element in one of list boxes is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void list_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Occure when te page is prerendered.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // Runs after the click and selection-change handlers, so arrow and OK states reflect
            // the lists as they stand after any move. Any postback, including one raised for the
            // empty list_SelectedIndexChanged, reaches this point and re-evaluates them.
            base.OnPreRender(e);
            UpdateArrowState();
            UpdateButtonState();
        }

        /// <summary>
        /// Fill the control list.
        /// </summary>
        private void LoadReportColumns()
        {
            // Visible boxes are filled before available ones. Both steps test
            // ReportObject.TrendOverviewColumns, so a group column lands in exactly one box of its
            // group.
            LoadCurrentReportColumns();
            AddAvailableGeneralColumns();
            AddAvailableWorkloadColumns();
            AddAvailablePerformanceColumns();
        }

        /// <summary>
        /// Loads report currently visible columns.
        /// </summary>
        private void LoadCurrentReportColumns()
        {
            // Keeps the report's own order in the visible boxes. A column found in none of the
            // three dictionaries gets no item; because btnOK_Click rebuilds the list only from the
            // boxes, such a column is not written back on save.
            foreach (TrendOverviewColumn column in ReportObject.TrendOverviewColumns)
            {
                // The checks run in this order, so a column present in more than one dictionary
                // shows only in the first group that has it.
                if (GeneralList.ContainsKey(column))
                {
                    lbGeneralVisible.Items.Add(new ListItem(GetColumnFullCaption(GeneralList[column]),((int)column).ToString()));
                }
                else if (WorkloadList.ContainsKey(column))
                {
                    lbWorkLoadVisible.Items.Add(new ListItem(GetColumnFullCaption(WorkloadList[column]), ((int)column).ToString()));
                }
                else if (PerformanceList.ContainsKey(column))
                {
                    lbPerformanceVisible.Items.Add(new ListItem(GetColumnFullCaption(PerformanceList[column]), ((int)column).ToString()));
                }
            }
        }

        /// <summary>
        /// Add available general columns.
        /// </summary>
        private void AddAvailableGeneralColumns()
        {
            // Available items follow the dictionary's enumeration order and include every group
            // column the report does not show yet.
            foreach (KeyValuePair<TrendOverviewColumn, string> entery in GeneralList)
            {
                if (!ReportObject.TrendOverviewColumns.Contains(entery.Key))
                {
                    lbGeneralAvailable.Items.Add(new ListItem(GetColumnFullCaption(entery.Value), ((int)entery.Key).ToString()));
                }
            }
        }

        /// <summary>
        /// Add available workload columns.
        /// </summary>
        private void AddAvailableWorkloadColumns()
        {
            // Same rule as the general group, applied to workload columns.
            foreach (KeyValuePair<TrendOverviewColumn, string> entery in WorkloadList)
            {
                if (!ReportObject.TrendOverviewColumns.Contains(entery.Key))
                {
                    lbWorkLoadAvailable.Items.Add(new ListItem(GetColumnFullCaption(entery.Value), ((int)entery.Key).ToString()));
                }
            }
        }

        /// <summary>
        /// Add available performance columns.
        /// </summary>
        private void AddAvailablePerformanceColumns()
        {
            // Same rule as the general group, applied to performance columns.
            foreach (KeyValuePair<TrendOverviewColumn, string> entery in PerformanceList)
            {
                if (!ReportObject.TrendOverviewColumns.Contains(entery.Key))
                {
                    lbPerformanceAvailable.Items.Add(new ListItem(GetColumnFullCaption(entery.Value), ((int)entery.Key).ToString()));
                }
            }
        }

        /// <summary>
        /// Update movement arrow buttons states.
        /// </summary>
        private void UpdateArrowState()
        {
            // Each group is first reset to enabled with normal images and then disabled by rule.
            // Enabled and ImageUrl keep their last values between postbacks, so without the reset
            // an arrow disabled once would stay disabled.
            imgGeneralLeft.ImageUrl = ConstImages.MoveLeft;
            imgGeneralRight.ImageUrl = ConstImages.MoveRight;
            imgGeneralRight.Enabled = true;
            imgGeneralLeft.Enabled = true;

            // The right arrow moves available to visible, so it needs a selection in the available
            // box; a disabled right arrow also loses its tooltip.
            if (lbGeneralAvailable.SelectedIndex == -1)
            {
                imgGeneralRight.ImageUrl = ConstImages.MoveRightDisabled;
                imgGeneralRight.Enabled = false;
                imgGeneralRight.ToolTip = "";
            }

            // The left arrow moves visible back to available and needs a selected item in a
            // non-empty visible box.
            if (lbGeneralVisible.Items.Count == 0 || lbGeneralVisible.SelectedIndex == -1)
            {
                imgGeneralLeft.ImageUrl = ConstImages.MoveLeftDisabled;
                imgGeneralLeft.Enabled = false;
            }

            // Same reset and rules for the workload group.
            imgWorkLoadLeft.ImageUrl = ConstImages.MoveLeft;
            imgWorkLoadRight.ImageUrl = ConstImages.MoveRight;
            imgWorkLoadRight.Enabled = true;
            imgWorkLoadLeft.Enabled = true;

            if (lbWorkLoadAvailable.SelectedIndex == -1)
            {
                imgWorkLoadRight.ImageUrl = ConstImages.MoveRightDisabled;
                imgWorkLoadRight.Enabled = false;
                imgWorkLoadRight.ToolTip = "";
            }

            if (lbWorkLoadVisible.Items.Count == 0 || lbWorkLoadVisible.SelectedIndex == -1)
            {
                imgWorkLoadLeft.ImageUrl = ConstImages.MoveLeftDisabled;
                imgWorkLoadLeft.Enabled = false;
            }

            // Same reset and rules for the performance group.
            imgPerformanceLeft.ImageUrl = ConstImages.MoveLeft;
            imgPerformanceRight.ImageUrl = ConstImages.MoveRight;
            imgPerformanceRight.Enabled = true;
            imgPerformanceLeft.Enabled = true;

            if (lbPerformanceAvailable.SelectedIndex == -1)
            {
                imgPerformanceRight.ImageUrl = ConstImages.MoveRightDisabled;
                imgPerformanceRight.Enabled = false;
                imgPerformanceRight.ToolTip = "";
            }

            if (lbPerformanceVisible.Items.Count == 0 || lbPerformanceVisible.SelectedIndex == -1)
            {
                imgPerformanceLeft.ImageUrl = ConstImages.MoveLeftDisabled;
                imgPerformanceLeft.Enabled = false;
            }
        }

        /// <summary>
        /// Update buttons states.
        /// </summary>
        private void UpdateButtonState()
        {
            // OK stays disabled unless the hidden flag holds something other than "0". SetDirty
            // writes "1", and the hidden field keeps its value across postbacks, so one move
            // enables OK for the rest of the dialog, even if the item is moved back.
            btnOK.Enabled = false;
            if (HidIsChangeWasMade.Value != "0")
            {
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// Set the IsChangeWasMade flag.
        /// </summary>
        private void SetDirty()
        {
            // Read by UpdateButtonState during the same request's OnPreRender.
            HidIsChangeWasMade.Value = "1";
        }

        /// <summary>
        /// Occure when the general right arrow is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgGeneralRight_Click(object sender, ImageClickEventArgs e)
        {
            // SelectedValue holds the enum's integer. The caption is rebuilt from the dictionary,
            // so it matches the text of the item being moved.
            int value = Convert.ToInt32(lbGeneralAvailable.SelectedValue);

            string item = GetColumnFullCaption(GeneralList[(TrendOverviewColumn)value]);
            lbGeneralVisible.Items.Add(new ListItem(item, value.ToString()));
            // Remove with a new ListItem finds the existing one because ListItem equality compares
            // text and value. The moved item is appended to the end of the target box, and the
            // source box is left with no selection, so its arrow is disabled at pre-render.
            lbGeneralAvailable.Items.Remove(new ListItem(item, value.ToString()));

            // Marks the dialog as changed so OnPreRender enables OK.
            SetDirty();
        }

        /// <summary>
        /// Occure when the general left arrow is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgGeneralLeft_Click(object sender, ImageClickEventArgs e)
        {
            // Mirror of the right move: visible back to available, using the same caption matching
            // for Remove.
            int value = Convert.ToInt32(lbGeneralVisible.SelectedValue);

            string item = GetColumnFullCaption(GeneralList[(TrendOverviewColumn)value]);
            lbGeneralAvailable.Items.Add(new ListItem(item, value.ToString()));
            lbGeneralVisible.Items.Remove(new ListItem(item, value.ToString()));

            SetDirty();
        }

        /// <summary>
        /// Occure when the workload right arrow is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgWorkLoadRight_Click(object sender, ImageClickEventArgs e)
        {
            // Same move as the general right arrow, using the workload dictionary and boxes.
            int value = Convert.ToInt32(lbWorkLoadAvailable.SelectedValue);

            string item = GetColumnFullCaption(WorkloadList[(TrendOverviewColumn)value]);
            lbWorkLoadVisible.Items.Add(new ListItem(item, value.ToString()));
            lbWorkLoadAvailable.Items.Remove(new ListItem(item, value.ToString()));

            SetDirty();
        }

        /// <summary>
        /// Occure when the workload left arrow is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgWorkLoadLeft_Click(object sender, ImageClickEventArgs e)
        {
            // Same move as the general left arrow, using the workload dictionary and boxes.
            int value = Convert.ToInt32(lbWorkLoadVisible.SelectedValue);

            string item = GetColumnFullCaption(WorkloadList[(TrendOverviewColumn)value]);
            lbWorkLoadAvailable.Items.Add(new ListItem(item, value.ToString()));
            lbWorkLoadVisible.Items.Remove(new ListItem(item, value.ToString()));

            SetDirty();
        }

        /// <summary>
        /// Occure when the performance right arrow is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgPerformanceRight_Click(object sender, ImageClickEventArgs e)
        {
            // Same move as the general right arrow, using the performance dictionary and boxes.
            int value = Convert.ToInt32(lbPerformanceAvailable.SelectedValue);

            string item = GetColumnFullCaption(PerformanceList[(TrendOverviewColumn)value]);
            lbPerformanceVisible.Items.Add(new ListItem(item, value.ToString()));
            lbPerformanceAvailable.Items.Remove(new ListItem(item, value.ToString()));

            SetDirty();
        }

        /// <summary>
        /// Occure when the performance left arrow is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgPerformanceLeft_Click(object sender, ImageClickEventArgs e)
        {
            // Same move as the general left arrow, using the performance dictionary and boxes.
            int value = Convert.ToInt32(lbPerformanceVisible.SelectedValue);

            string item = GetColumnFullCaption(PerformanceList[(TrendOverviewColumn)value]);
            lbPerformanceAvailable.Items.Add(new ListItem(item, value.ToString()));
            lbPerformanceVisible.Items.Remove(new ListItem(item, value.ToString()));

            SetDirty();
        }

        /// <summary>
        /// Occure when the OK button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOK_Click(object sender, EventArgs e)
        {

            // The list is cleared and rebuilt. The saved order is all visible general columns,
            // then workload, then performance, each in its list-box order; for example, visible
            // general [A, B] and performance [C] give [A, B, C].
            ReportObject.TrendOverviewColumns.Clear();

            for (int i = 0; i < lbGeneralVisible.Items.Count; i++)
            {
                // Item values are the enum integers written by the load and move methods, so the
                // cast recovers the column.
                TrendOverviewColumn column = (TrendOverviewColumn)Convert.ToInt32(lbGeneralVisible.Items[i].Value);
                ReportObject.TrendOverviewColumns.Add(column);

            }

            for (int i = 0; i < lbWorkLoadVisible.Items.Count; i++)
            {
                TrendOverviewColumn column = (TrendOverviewColumn)Convert.ToInt32(lbWorkLoadVisible.Items[i].Value);
                ReportObject.TrendOverviewColumns.Add(column);

            }

            for (int i = 0; i < lbPerformanceVisible.Items.Count; i++)
            {
                TrendOverviewColumn column = (TrendOverviewColumn)Convert.ToInt32(lbPerformanceVisible.Items[i].Value);
                ReportObject.TrendOverviewColumns.Add(column);

            }

            // The properties are saved before the change is stamped with the current user.
            ReportsManager.SaveReportProperties(ReportObject);
            ReportObject.UpdateLastModified(CurrentUserName);

            // A new GUID key each time ensures this startup script is always emitted after saving.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "RefreshPropertiesTab()", true);

        }
    }
}
