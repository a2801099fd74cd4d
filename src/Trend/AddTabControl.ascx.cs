/*
 * Adds a tab to the current report from the name typed into the control. On OK it picks a tab name
 * the report does not already use, creates the tab with relative layout, attaches it to the report
 * and records the page's current user as last modifier. It then clears the textbox and switches
 * the host page to the new tab, with a view-state flag guarding against re-entering the add.
 */
using System;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.LT.Logger;
namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class AddTabControl : TrendingUserControlBase
    {
        #region Data Members & Properties
        
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddTabControl));

        /// <summary>
        /// Kept in view state as "1" or "0" so it survives postbacks; a missing entry counts as
        /// unlocked.
        /// </summary>
        private bool IsLocked
        {
            get
            {
                return (this.ViewState["IsLocked"] != null && this.ViewState["IsLocked"].ToString() == "1");
            }

            set
            {
                this.ViewState["IsLocked"] = (value ? "1" : "0");
            }
        }
        #endregion

        #region Constructor
     
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // The validator message is an HTML table that pairs the warning icon with the
            // localized text.
            RFVName.ErrorMessage = String.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>", GetLocalResourceObject("RFVNameResource1.ErrorMessage"), ConstImages.WARNING_IMAGE);
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (this.IsLocked)
            {
                // While an earlier add is still marked in progress, the click only sets the
                // button's client onclick to a plain postback and returns without adding anything.
                btnOK.Attributes.Add("onclick", Page.ClientScript.GetPostBackEventReference(btnOK, ""));
                return;
            }
            this.IsLocked = true;

            // The typed text may already be used by another tab, so ReportsManager supplies a name
            // that is unique within ReportObject.
            string uniqeName = ReportsManager.FindUniqeNameToTab(txtTabName.Text, ReportObject);
            Tab newTab = TabsManager.CreateNewTab(ReportObject.ID, uniqeName, LayoutType.RelativeLayout);
            ReportObject.AddNewTab(newTab);
            // The casts to Default mean this control only works when hosted on that page.
            ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
            txtTabName.Text = string.Empty;
            ((Default)Page).ChangeActiveTab(newTab.ID);

            this.IsLocked = false;
        }

        #endregion
    }
}
