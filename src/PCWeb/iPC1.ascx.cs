/*
 * An empty user control; its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class iPC1 : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
