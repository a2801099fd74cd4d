/*
 * User control that takes part in report filtering through IReportFilterUserControl; its only
 * filter state is the show-expired checkbox restored from filter data.
 */
using System;
using System.Web.UI;
using System.Collections.Specialized;
using IXVEVO.PC.Services.ReportingEx;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.API.Common;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Framework.Definitions;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.BL;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.Model.UM;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public class UsersReportFilter : UserControl, IReportFilterUserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl divUsers;
        protected System.Web.UI.WebControls.CheckBox btnShowExpired;
        protected System.Web.UI.WebControls.Button Button;

        public void SetFilter(NameValueCollection data)
        {
            // Only the exact string "1" checks the box; a missing key yields null, and any other
            // value such as "true" leaves it unchecked.
            btnShowExpired.Checked = data["is_show_expired_users"] == "1";
        }

        /// <summary>
        /// Interface member with nothing to do here.
        /// </summary>
        public void CheckProjectsByUserSelection()
        {
            // no-op
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
