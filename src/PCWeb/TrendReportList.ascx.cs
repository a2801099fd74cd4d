/*
 * Publishes the current template ID to client script as the string variable currentTemplateId, so
 * template 5 yields var currentTemplateId = '5';.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class TrendReportList : iPCViewControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string scriptBlock = string.Format("var currentTemplateId = '{0}';", CurrentTemplate.ID);
            ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), Guid.NewGuid().ToString(), scriptBlock, true);
        }
    }
}
