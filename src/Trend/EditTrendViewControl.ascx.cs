using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business.WebPartManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    /// <summary>
    /// Managment of edit view control
    /// </summary>
    public partial class EditTrendViewControl : TrendingUserControlBase
    {
        /// <summary>
        /// Page load method.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Method for captureing "OK" event.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // The view keeps its ID, name, size flags, index and zone. Only the chart type
            // changes.
            string wpId = ((Default)Page).ActiveWebPartID;
            TrendWebPart activeWebPart = ((Default)Page).LoadWebPart(wpId);
            // get the current zone of the wb part
            WebPartZoneBase zone = activeWebPart.Zone;
            // The view's stored entry is taken before the web part goes: deleting it removes the entry from its tab.
            WebPartElement reportWebPart = ReportObject.GetReportWebPart(activeWebPart.WebPartID);
            // remove the current web part from the page
            ((Default)Page).PageWebPartManager.DeleteWebPart(activeWebPart);
            // The old part is already deleted at this point. If ActiveWebPartType is not Line,
            // Comparison or Stack, wpPart stays null and nothing replaces it.
            TrendWebPart wpPart = null;
            WebPartType wpType = ((Default)Page).ActiveWebPartType;
            switch (wpType)
            {
                case WebPartType.Line:
                    wpPart = new UserSite.Trend.WebParts.LineWebPart();
                    break;
                case WebPartType.Comparison:
                    wpPart = new UserSite.Trend.WebParts.ComparisonTableWebPart();
                    break;
                case WebPartType.Stack:
                    wpPart = new UserSite.Trend.WebParts.StackedWebPart();
                    break;
                default:
                    break;
            }

            if (wpPart != null)
            {
                //set webpart custom parameters
                wpPart.WebPartType = wpType;
                // The replacement reuses the deleted part's WebPartID, so the stored report entry
                // fetched below still matches.
                wpPart.WebPartID = activeWebPart.WebPartID;
                wpPart.Title = activeWebPart.Name;
                wpPart.IsFullHeigth = activeWebPart.IsFullHeigth;
                wpPart.IsFullWidth = activeWebPart.IsFullWidth;
                wpPart.IsFullScreen = activeWebPart.IsFullScreen;
                wpPart.WebPartIndex = activeWebPart.WebPartIndex;
                wpPart.WebPartZoneID = activeWebPart.WebPartZoneID;

                // update the web part on the report's tab in xml
                int tabID = Convert.ToInt32(zone.ID.Substring(0, zone.ID.IndexOf("_")));
                Tab wpTab = ReportObject.GetTabByID(tabID);
                // The stored element, with the new type, is appended to the tab again before the new part is
                // added: its view control loads with it and reads its definition from the report's tab.
                reportWebPart.View.TypeID = (int)wpType;
                wpTab.WebParts.Add(reportWebPart);

                ((Default)Page).PageWebPartManager.AddWebPart(wpPart, zone, activeWebPart.WebPartIndex);
                ((Default)Page).PageWebPartManager.SetDirty();

                TabsManager.SaveTab(ReportObject.ID, wpTab);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
        }
    }
}
