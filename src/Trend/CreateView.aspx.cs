/*
 * Page whose load handler does nothing, so this code-behind adds no behavior.
 */
using System;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class CreateView : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
