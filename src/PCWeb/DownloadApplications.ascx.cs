/*
 * A user control that hosts the downloads control; its own load handler does nothing.
 */
using System;
using Mercury.PC.Util;
using IXVEVO.PC.Web.UI.UserSite.Downloads;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class DownloadApplications : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
