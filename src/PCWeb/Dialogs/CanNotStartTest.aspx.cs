/*
 * Sets the title and one message on a dialog that says a test cannot start, picking the message
 * from the numeric reason query parameter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Constants;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CanNotStartTest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Title = Properties.Resources.UNABLE_TO_START_TEST;
            // Reasons 1 and 2 fill the same CAN_START_TEST format with different resource strings;
            // 3 has its own fixed text.
            switch (reason)
            {
                case 1:
                    lblCantStartTest.Text = string.Format(Properties.Resources.CAN_START_TEST, Properties.Resources.COLLATE_RESULTS, Properties.Resources.COLLATE);
                    break;
                case 2:
                    lblCantStartTest.Text = string.Format(Properties.Resources.CAN_START_TEST, Properties.Resources.COLLATE_AND_ANALYZE_RESULTS, Properties.Resources.ANALYZE);
                    break;
                case 3:
                    lblCantStartTest.Text = Properties.Resources.CAN_START_TEST_DOCKER_CHECKED_IN;
                    break;
                default:
                    lblCantStartTest.Text = Properties.Resources.CAN_START_TEST_UNKNOWN;
                    break;
            }
        }

        /// <summary>
        /// A missing or non-numeric reason leaves TryParse's out value at 0, which falls to the
        /// switch's default text.
        /// </summary>
        protected int reason
        {
            get
            {
                int reason;
                int.TryParse(Request.QueryString["reason"], out reason);
                return reason;
            }
        }

    }
}
