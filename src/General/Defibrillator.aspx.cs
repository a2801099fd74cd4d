/*
 * Makes the browser reload this page shortly before the server session would expire, and does so
 * only when IsLoginToiPC is false.
 */
using System;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.BL.RemoteExceptions.Exceptions;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.BLOL;
using IXVEVO.PC.BL;
using IXVEVO.PC.Web.UI.UserSite.Controls;
using IXVEVO.PC.BL.Users.Repositories;
using IXVEVO.PC.Licenses.ManageLicenses;
using IXVEVO.PC.Web.UI.UserSite.ManageProject.Controls;
using IXVEVO.PC.Web.Data.Releases;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
    public partial class Defibrillator : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsLoginToiPC)
            {
                // Session.Timeout is in minutes, so it is turned into seconds and 120 is taken off
                // to reload two minutes early. For example, 20 minutes gives 1200 - 120 = 1080
                // seconds, while a timeout of 2 minutes or less gives 0 or a negative value.
                String timeout = Convert.ToString(Session.Timeout * 60 - 120);
                Response.AddHeader("Refresh", timeout);
                // The same number of seconds goes into the meta control's content, so the page
                // carries the interval in its markup as well as in the HTTP Refresh header.
                meta.Attributes["content"] = timeout;
            }
        }
    }
}
