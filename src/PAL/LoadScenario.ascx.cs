/*
 * Copies ViewHeight into a protected field on every load so the control's markup can read it.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class LoadScenario : iPCViewControl
    {
        protected int _dataSetPreviewheight;
        protected void Page_Load(object sender, EventArgs e)
        {
            UpdateViewHeight();
        }
        
        private void UpdateViewHeight()
        {
            _dataSetPreviewheight = ViewHeight;
        }
    }
}
