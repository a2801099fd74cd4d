/*
 * Handles the options menu for the active trend view on the Default page. Each handler loads the
 * active web part by asking the page for ActiveWebPartID, changes one display setting (comparison
 * diff mode, colour trends, 3D or value labels), and stamps ReportObject as modified by the
 * current user. For comparison settings it also registers SetIsNeedToRefreshActiveWebPart so the
 * client redraws the view. Everything is reached through casts of Page to Default, so the control
 * throws when it is hosted on any other page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business;
using IXVEVO.PC.Web.UI.UserSite.Trend.WebParts;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class WebPartMenuControl : TrendingUserControlBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(WebPartMenuControl));

        protected void Page_Load(object sender, EventArgs e)
        {
            // Toolbar images are reassigned from ConstImages on every load.
            UpdateImages();
        }

        protected void imgChangeCompare_Click(object sender, System.EventArgs e)
        {
            // Exceptions from the mode change, the timestamp or the refresh script are logged and
            // swallowed.
            try
            {
                LoadActiveWebPart.ChangeComparisonMode();
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
                RefreshActiveWebPart();
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
            }
        }

        protected void imgShowDiffNumber_Click(object sender, System.EventArgs e)
        {
            // The handler acts only when the active part is a comparison view; for other views it
            // does nothing, not even the timestamp.
            if (((Default)Page).ActiveWebPartType == WebPartType.Comparison)
            {
                ComparisonTableWebPart currentWebPart = LoadActiveWebPart as ComparisonTableWebPart;
                // If the loaded part is not a ComparisonTableWebPart, the setting is skipped, but
                // the report is still stamped and the view refreshed.
                if (currentWebPart != null)
                {
                    // Toggle: Number returns to None, and any other mode, None or Percentage,
                    // switches to Number.
                    if (currentWebPart.ComparisionDiffMode == ComparisionDiffMode.Number)
                    {
                        currentWebPart.ComparisionDiffMode = ComparisionDiffMode.None;
                    }
                    else
                    {
                        currentWebPart.ComparisionDiffMode = ComparisionDiffMode.Number;
                    }
                }
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
                RefreshActiveWebPart();
            }            
        }

        protected void imgShow3DMode_Click(object sender, System.EventArgs e)
        {
            // Applies only to stacked views and flips the 3D flag on the loaded part.
            if (((Default)Page).ActiveWebPartType == WebPartType.Stacked)
            {
                StackedWebPart currentWebPart = LoadActiveWebPart as StackedWebPart;
                if (currentWebPart != null)
                {
                    currentWebPart.Is3DEnabled = !currentWebPart.Is3DEnabled;
                }
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
            }
        }

        protected void imgShowValues_Click(object sender, System.EventArgs e)
        {
            if (((Default)Page).ActiveWebPartType == WebPartType.Stacked)
            {
                StackedWebPart currentWebPart = LoadActiveWebPart as StackedWebPart;
                if (currentWebPart != null)
                {
                    currentWebPart.IsShowLabelAsValue = !currentWebPart.IsShowLabelAsValue;
                } 
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
            }
        }

        protected void imgColorTrend_Click(object sender, System.EventArgs e)
        {
            if (((Default)Page).ActiveWebPartType == WebPartType.Comparison)
            {
                ComparisonTableWebPart currentWebPart = LoadActiveWebPart as ComparisonTableWebPart;
                if (currentWebPart != null)
                {
                    currentWebPart.IsColorTrends = !currentWebPart.IsColorTrends;
                }
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
                RefreshActiveWebPart();
            }
        }

        protected void imgShowDiffPercentage_Click(object sender, System.EventArgs e)
        {
            if (((Default)Page).ActiveWebPartType == WebPartType.Comparison)
            {
                ComparisonTableWebPart currentWebPart = LoadActiveWebPart as ComparisonTableWebPart;
                if (currentWebPart != null)
                {
                    // Toggle: Percentage returns to None, and any other mode switches to
                    // Percentage.
                    if (currentWebPart.ComparisionDiffMode == ComparisionDiffMode.Percentage)
                    {
                        currentWebPart.ComparisionDiffMode = ComparisionDiffMode.None;
                    }
                    else
                    {
                        currentWebPart.ComparisionDiffMode = ComparisionDiffMode.Percentage;
                    }
                }
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
                RefreshActiveWebPart();
            }            
        }

        protected void imgDontShowDiff_Click(object sender, System.EventArgs e)
        {
            if (((Default)Page).ActiveWebPartType == WebPartType.Comparison)
            {
                ComparisonTableWebPart currentWebPart = LoadActiveWebPart as ComparisonTableWebPart;
                if (currentWebPart != null)
                {
                    // Unlike the two toggles, this always sets None.
                    currentWebPart.ComparisionDiffMode = ComparisionDiffMode.None;
                }
                this.ReportObject.UpdateLastModified(((Default)Page).CurrentUserName);
                RefreshActiveWebPart();
            }
        }

        protected void imgDeleteView_Click(object sender, System.EventArgs e)
        {
            // After the view is deleted, AutoArrangeViewsInTab lays out the views that remain in
            // the tab.
            TrendWebPart currentWebPart = LoadActiveWebPart;
            ((Default)Page).PageWebPartManager.DeleteWebPart(currentWebPart);
            ((Default)Page).AutoArrangeViewsInTab();
        }

        protected void imgExportCVS_Click(object sender, System.EventArgs e)
        {
            // The active part is put in session under "LoadActiveWebPart" before the client script
            // runs, so the export started by ExportCSV can find it in the same session.
            Session["LoadActiveWebPart"] = LoadActiveWebPart;
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
              "HideWebPartOptions();ExportCSV();", true);
        }

        /// <summary>
        /// Returning the active webpart
        /// </summary>
        protected TrendWebPart LoadActiveWebPart
        {
            get 
            {
                // Each access asks the page to load the part again, so handlers that read this
                // property several times load it several times.
                string webPartID = ((Default)Page).ActiveWebPartID;
                return ((Default)Page).LoadWebPart(webPartID);
            }
        }

        private void RefreshActiveWebPart()
        {
            // A unique key per call keeps the script from being dropped when another startup
            // script is registered in the same response.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
             "SetIsNeedToRefreshActiveWebPart();", true);
        }

        private void UpdateImages()
        {
            imgEditMeasurement.ImageUrl = ConstImages.SelectMeasurements;
            imgDeleteView.ImageUrl = ConstImages.Delete;
            imgExportCSV.ImageUrl = ConstImages.ExportCSV;            
            imgEditTrendViewTitle.ImageUrl = ConstImages.EditName;
            imgEditTrendView.ImageUrl = ConstImages.EditDisplaySettings;           
        }
    }
}
