/*
 * Page code-behind with an empty load handler. Apart from PageBase, it only declares the
 * radMediaPlayer control field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.BL;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class PCVideos : PageBase
    {
        protected RadMediaPlayer radMediaPlayer;

        protected void Page_Load(object sender, EventArgs e)
        {            

        }

    }
}
