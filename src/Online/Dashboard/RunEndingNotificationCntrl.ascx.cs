/*
 * Code-behind for a run-ending notice with header, message, time-slot dialog and close controls;
 * it adds no server-side behaviour.
 */
using System;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public class RunEndingNotificationCntrl : System.Web.UI.UserControl
    {
        protected Label lblHeader;
        protected Label lblRunEndingNotification;
        protected Button btnTimeSlotDialog;
        protected Button btnRunEndingNotificationClose;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
