/*
 * Code-behind for a menu that acts on whichever web part is active on the hosting PAL page.
 * Page_Load sets the menu icons, queues the client InitMenuImages call and hides the CSV option
 * for grid views. Each click handler reads MyPAL.ActiveWebPart and, when a part is active, toggles
 * or sets one of its display settings. Most handlers then queue a client-side Refresh.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.BL.InternalConsts;
using IXVEVO.PC.BL.Pal;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web.UI.WebControls.WebParts;

using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using IXVEVO.PC.Web.UI.UserSite.SiS;
using IXVEVO.PC.Web.UI.WebControls;




namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class PALMenuControl : PALUserControl
    {
        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            UpdateImages();

            // A new Guid key on every request means this registration is never dropped as a
            // duplicate of another startup script with the same key.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "InitMenuImages();", true);

            var wp = MyPAL.ActiveWebPart;
            if (wp != null && wp.GetWebPartViewType() == ViewType.Grid)
            {
                // for grid views, we hide the csv button, because already have this option in grid menu
                hideCSV.Visible = false;
            }

        }

        /// <summary>
        /// Refresh is registered as a startup script, so it runs in the browser after the postback
        /// response loads, not during the server event.
        /// </summary>
        private void RefreshActiveWebPart()
        {
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "Refresh();", true);
        }

        protected void imgColorView_Click(object sender, EventArgs e)
        {
            var activeWP = MyPAL.ActiveWebPart;
            if (activeWP != null)
            {
                // A plain toggle, so a second click restores the previous colour setting.
                activeWP.IsColorView = !activeWP.IsColorView;
            }

            RefreshActiveWebPart();
        }

        protected void imgExportCVS_Click(object sender, EventArgs e)
        {
            var activeWP = MyPAL.ActiveWebPart;
            // The "as" cast yields null unless the hosted control is a PALTableViewUserControl, so
            // for any other view the click does nothing.
            var control = activeWP != null ? ((BaseWebPart)activeWP).HostedControl as PALTableViewUserControl : null;
            if (control != null)
            {
                control.ExportToCSV();
            }
        }

        protected void imgChangeCompare_Click(object sender, ImageClickEventArgs e)
        {
            var activeWP = MyPAL.ActiveWebPart;
            if (activeWP != null)
            {
                // Trend switches to Baseline; Baseline or any other value switches to Trend.
                activeWP.ComparisonMode = activeWP.ComparisonMode == ComparisonMode.Trend
                                        ? ComparisonMode.Baseline
                                        : ComparisonMode.Trend;
            }

            RefreshActiveWebPart();
        }

        protected void imgDeleteView_Click(object sender, EventArgs e)
        {
            var activeWP = MyPAL.ActiveWebPart;
            if (activeWP != null)
            {
                // No Refresh is queued here; AutoArrangeViewsInTab then lays out the views left in
                // the tab.
                MyPAL.PageWebPartManager.DeleteWebPart(activeWP);
                MyPAL.AutoArrangeViewsInTab();
            }
        }

        protected void imgDontShowDiff_Click(object sender, EventArgs e)
        {
            ChangeComparisionDiffMode(ComparisionDiffMode.None);
        }

        protected void imgShowDiffNumber_Click(object sender, EventArgs e)
        {
            ChangeComparisionDiffMode(ComparisionDiffMode.Number);
        }

        protected void imgShowDiffPercentage_Click(object sender, EventArgs e)
        {
            ChangeComparisionDiffMode(ComparisionDiffMode.Percentage);
        }

        /// <summary>
        /// Shared by the three diff-mode handlers. Refresh is queued even when no part is active.
        /// </summary>
        private void ChangeComparisionDiffMode(ComparisionDiffMode diffMode)
        {
            var activeWP = MyPAL.ActiveWebPart;
            if (activeWP != null)
            {
                activeWP.ComparisionDiffMode = diffMode;
            }

            RefreshActiveWebPart();
        }

        /// <summary>
        /// Unlike the colour and comparison toggles, this toggle and the show-values toggle queue
        /// no Refresh.
        /// </summary>
        protected void imgShow3DMode_Click(object sender, EventArgs e)
        {
            var activeWP = MyPAL.ActiveWebPart;
            if (activeWP != null)
            {
                activeWP.Is3DEnabled = !activeWP.Is3DEnabled;
            }
        }

        protected void imgShowValues_Click(object sender, EventArgs e)
        {
            var wp = MyPAL.ActiveWebPart;
            if (wp != null)
            {
                wp.IsShowLabelAsValue = !wp.IsShowLabelAsValue;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// ParentPage seen as the PAL Default page; "as" yields null for any other page type.
        /// </summary>
        private Default MyPAL
        {
            get
            {
                return ParentPage as Default;
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Runs on every load and sets URLs for five buttons only.
        /// </summary>
        private void UpdateImages()
        {
            imgEditMeasurement.ImageUrl = ConstImages.SelectMeasurements;

            imgExportCSV.ImageUrl = ConstImages.ExportCSV;
            imgDeleteView.ImageUrl = ConstImages.Delete;
            imgEditViewTitle.ImageUrl = ConstImages.EditName;
            imgEditView.ImageUrl = ConstImages.EditDisplaySettings;
        }


        #endregion
    }
}
