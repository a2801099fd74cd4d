/*
 * Defines a page with an empty Load handler and no other members, so whatever it shows comes from
 * its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using IXVEVO.PC.PCS.Common.Helper;
using IXVEVO.PC.PCS.Common.DB;
using IXVEVO.PC.PCS.Common.Model;
using IXVEVO.PC.Web.UI.Uitilities;
using IXVEVO.PC.Trending.Presentation.Resources;
using Topology = IXVEVO.PC.LTOM.Model.DesignStudio.Topology; 

namespace IXVEVO.PC.Web.UI.UserSite.Topology
{
    public class topologyPreviewer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
