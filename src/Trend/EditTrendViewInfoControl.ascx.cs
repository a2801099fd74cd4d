using System;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Trending.Presentation.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    /// <summary>
    /// Managment of Edit View Info control
    /// </summary>
    public partial class EditTrendViewInfoControl : TrendingUserControlBase
    {
        /// <summary>
        /// Page load method.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The validator message is raw HTML: a warning icon next to the localized text.
            RFVName.ErrorMessage = string.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>", GetLocalResourceObject("ViewNameErrorMessage"), Images.ConstImages.WARNING_IMAGE);
        }

        /// <summary>
        /// Method for captureing "OK" event.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string wpId = ((Default)Page).ActiveWebPartID;
            TrendWebPart activeWebpart = ((Default)Page).LoadWebPart(wpId);
            // Get the original title
            string title = HttpUtility.HtmlEncode(txtViewName.Text);
            if (activeWebpart.Name != title)
            {
                // If the title clashes with another view in the report, it gets a unique variant.
                // The shown field and the saved XML then both use that variant.
                title = ReportsManager.FindUniqeTitleToView(title, ((Default)Page).ReportWebPartTitles);
                activeWebpart.Title = title;
                // get the current zone of the wb part
                IXVEVO.PC.Web.UI.WebPartZoneBase zone = activeWebpart.Zone;

                // update the web part on the report's tab in xml
                int tabID = Convert.ToInt32(zone.ID.Substring(0, zone.ID.IndexOf("_")));
                Tab wpTab = ReportObject.GetTabByID(tabID);

                // update the web part name
                wpTab.GetWebPart(wpId).Title = title;
                TabsManager.SaveTab(ReportObject.ID, wpTab);
                ReportObject.UpdateLastModified(((PageBase)Page).CurrentUserName);
            }
        }
    }
}
