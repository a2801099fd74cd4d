/*
 * Registers the client script for a color picker user control on every load and leaves the rest to
 * markup and that script: the OK click handler is empty, and the two buttons and two hidden fields
 * are only declared here.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Util;

namespace IXVEVO.PC.Web.UI.UserSite.Common
{
    public class ColorPicker : UserControlBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ColorPicker));

        protected Button btnColorPickerOk;
        protected Button btnColorPickerCancel;
        protected HiddenField hidColorPickerSelectedMsrId;
        protected HiddenField hidColorPickerSelectedColor;

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            // This runs on postbacks as well, so the include is requested on every load.
            PageHeaderManager.RegisterJavascriptInclude(Page, "ColorPicker.ascx.js", ResolveUrl("~/Common/ColorPicker.ascx.js"));

            _logger.Exit("Page_Load");
        }
        protected void btnColorPickerOk_Click(object sender, EventArgs e)
        {

        }
    }
}
