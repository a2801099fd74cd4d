/*
 * Toolbar for the dashboard's active tab: it moves the tab left or right among the visible tabs,
 * deletes it, and enables the move buttons according to the tab's position. Tab order is saved as
 * a comma-joined list of tab ids in a user setting keyed by AspectKey. That setting is rewritten
 * after each move or delete, from the id list the dashboard presenter returns. The hosting page
 * must be the Default page, reached through PALDashboard, which holds the visible tabs, the active
 * index and the tab strip.
 */
using System;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;

using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public class TabOptionsControl : PALUserControl
    {
        #region Private Parameters
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TabOptionsControl));
        internal string AspectKey;

        protected ImageButton imgAddWebParts;
        protected Label lblAddViewsToTab;
        protected ImageButton imgBtnEditTab;
        protected Label lblTabOptionEdit;
        protected ImageButton imgBtnMoveLeft;
        protected Label lblMoveTabLeft;
        protected ImageButton imgBtnMoveRight;
        protected Label lblMoveTabRight;
        protected ImageButton imgBtnDeleteTab;
        protected Label lblTabOptionDelete;
        #endregion Private Parameters

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Built from the report id, so each report keeps its own tab order.
            AspectKey = PAL.VISIBLE_TABS_USER_SETTINGS_KEY_PREFIX + PAL.Presenter.ReportId;
            UpdateImages();
        }

        /// <summary>
        /// Runs after the click handlers, so the button states reflect the order left by a move or
        /// delete in the same postback.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            SetActionsStatus();
        }

        protected void imgBtnMoveLeftTab_Click(object sender, EventArgs e)
        {
            ChangeTabIndex(true);
        }

        protected void imgBtnMoveRightTab_Click(object sender, EventArgs e)
        {
            ChangeTabIndex(false);
        }
        protected void imgBtnDeleteTab_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            DeleteTab();
        }
        #endregion Events Methods
        #region Private Methods
        /// <summary>
        /// Both move buttons start disabled. Left is enabled unless the active tab's id equals the
        /// first visible id, and right unless it equals the last, so with a single visible tab both
        /// stay off. With no active tab, earlier button states are left as they were.
        /// </summary>
        private void SetActionsStatus()
        {
            imgAddWebParts.ImageUrl = ConstImages.HpxPlus;
            string[] tabs = PALDashboard.VisibleTabsArray.ToArray();
            Tab tab = PAL.Presenter.GetDashboardPresenter().ActiveTab;

            if (tab != null)
            {
                string tabId = tab.ID.ToString();

                imgBtnMoveLeft.Enabled = false;
                imgBtnMoveRight.Enabled = false;
                
                imgBtnMoveLeft.ImageUrl = ConstImages.MoveLeftDisabled;
                imgBtnMoveRight.ImageUrl = ConstImages.MoveRightDisabled;
                
                if (tabs.Length > 1)
                {
                    if (tabId != tabs[0])
                    {
                        imgBtnMoveLeft.Enabled = true;
                        imgBtnMoveLeft.ImageUrl = ConstImages.MoveLeft;
                    }
                    if (tabId != tabs[tabs.Length - 1])
                    {
                        imgBtnMoveRight.Enabled = true;
                        imgBtnMoveRight.ImageUrl = ConstImages.MoveRight;
                    }
                }
            }
        }

        private void ChangeTabIndex(bool isMoveLeft)
        {
            var sortedTabsIds = PAL.Presenter.GetDashboardPresenter().ChangeTabIndex(isMoveLeft, PALDashboard.VisibleTabsArray);
            PAL.UserSettings.SetAspectValue(PAL.PALAspect, AspectKey, string.Join(",", sortedTabsIds.ToArray()));
            // The active index follows the moved tab so it stays selected; for example, moving the
            // tab at index 2 left makes index 1 active.
            if (isMoveLeft)
                PALDashboard.ActiveTabIndex--;
            else
                PALDashboard.ActiveTabIndex++;
            PALDashboard.ReloadTabsTitles();
            RefreshToolbar();
        }

        private void DeleteTab()
        {
            _logger.Entry("DeleteTab");
            if (PAL.Presenter.GetDashboardPresenter().ActiveTab != null)
            {
                // We need to delete the webparts on tab before removing the tab
                PALDashboard.DeleteAllTabWebParts();

                var sortedTabsIds = PAL.Presenter.GetDashboardPresenter().DeleteActiveTab(PALDashboard.VisibleTabsArray);
                PAL.UserSettings.SetAspectValue(PAL.PALAspect, AspectKey, string.Join(",", sortedTabsIds.ToArray()));
                PALDashboard.TabStrip.Tabs.Remove(PALDashboard.TabStrip.SelectedTab);
                // After removal the first tab becomes active.
                PALDashboard.ActiveTabIndex = 0;
                RefreshToolbar();
            }
            else
            {
                _logger.Error("Unable to get activeTab, tab is null");
            }
            _logger.Exit("DeleteTab");
        }

        private void RefreshToolbar()
        {
            PALDashboard.ReloadTabsTitles();
        }
        #endregion Private Methods

        #region Properties
        /// <summary>
        /// Null when the control sits on any page other than Default.
        /// </summary>
        protected Default PALDashboard
        {
            get { return ParentPage as Default; }
        }
        #endregion Properties

        private void UpdateImages()
        {
            imgBtnEditTab.ImageUrl = ConstImages.EditName;
            imgBtnDeleteTab.ImageUrl = ConstImages.Delete;
        }
    }
}
