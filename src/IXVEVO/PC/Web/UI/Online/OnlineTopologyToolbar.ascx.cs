/*
 * Registers the toolbar's client script on the page that hosts this control, on every load; the
 * control has no other server-side logic.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Web.UI;

namespace IXVEVO.PC.Web.UI.Online
{
    public partial class OnlineTopologyToolbar : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "OnlineTopologyToolbar.ascx.js", ResolveUrl("~/Online/View/OnlineTopologyToolbar.ascx.js"));
        }
    }
}
