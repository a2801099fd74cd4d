/*
 * Publishes the current template's ID to the client as the global currentTemplateId. The ID is
 * written as a quoted string and registered under a new GUID key on every load.
 */
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class TestHistory : iPCViewControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
            string str = string.Format("var currentTemplateId = '{0}';", CurrentTemplate.ID);
            ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(), str, true);            
        }       
    }
}
