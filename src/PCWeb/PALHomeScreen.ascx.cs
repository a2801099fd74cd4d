/*
 * Hosts a PAL plan tree and a preview pane inside a splitter, sized to the view height. On load it
 * publishes the splitter's client id as the global PALHomeScreenMainSplitterId and includes
 * PALHomeScreen.js. It then applies ViewHeight to the splitter, the tree and the preview height
 * field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Common;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class PALHomeScreen : iPCViewControl
    {
        protected int _dataSetPreviewheight;
        protected RadSplitter RadSplitterTreeVsPreview;
        protected RadPane RadPaneTestPlanTree;
        protected PAL.PALPlanTree PALPlanTreeControl;
        protected RadSplitBar RadSplitBarMiddle;
        protected RadPane RadPaneTestPreview;

        protected void Page_Load(object sender, EventArgs e)
        {
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var PALHomeScreenMainSplitterId = '" + RadSplitterTreeVsPreview.ClientID + "';", true);
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "PALHomeScreen.js", this.ResolveUrl("~/PCWEB/PALHomeScreen.js"));
            // Runs on every load, including postbacks, so a changed ViewHeight is applied each
            // time.
            UpdateViewHeight();
        }

        /// <summary>
        /// Keeps the splitter, the tree and the preview height in step with ViewHeight.
        /// </summary>
        private void UpdateViewHeight()
        {
            RadSplitterTreeVsPreview.Height = ViewHeight;
            PALPlanTreeControl.ExternalViewHeight = ViewHeight;
            _dataSetPreviewheight = ViewHeight;
        }

    }
}
