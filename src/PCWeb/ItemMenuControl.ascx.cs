/*
 * A menu for the active web part: it sets its icon images on load, and its buttons delete the
 * active web part and rearrange the tab or invoke the part's refresh handler. It casts its page to
 * Default, so it works only when hosted on that page.
 */
using System;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.Configuration;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ItemMenuControl : System.Web.UI.UserControl
    {   
        protected void Page_Load(object sender, EventArgs e)
        {
            this.imgSelectColumns.ImageUrl = ConstImages.SelectColumns;
            imgDeleteView.ImageUrl = ConstImages.Delete;
            imgRefresh.ImageUrl = ConstImages.Refresh;
        }
        
        protected void imgDeleteView_Click(object sender, EventArgs e)
        {
            Default page = (Default)this.Page;
            page.PageWebPartManager.DeleteWebPart(IPC.ActiveWebPart);
            // The remaining views are auto-arranged right after the deletion.
            page.AutoArrangeViewsInTab(true);
        }

        protected void imgRefresh_Click(object sender, EventArgs e)
        {
            // Without an active web part, the click does nothing.
            if (IPC.ActiveWebPart != null)
                IPC.ActiveWebPart.OnRefreshHandler.Invoke();
        }

        protected Default IPC
        {
            get { return (Default)this.Page; }
        }
    }
}
