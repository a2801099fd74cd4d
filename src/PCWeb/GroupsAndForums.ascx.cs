/*
 * A view control with no logic of its own; its load handler is empty.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class GroupsAndForums : IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.iPCViewControl
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
