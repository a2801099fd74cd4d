/*
 * Hosts an iframe whose source is LocalDynaPath under ./html/, so "x.html" gives "./html/x.html".
 * At PreRender it registers a script that calls rtsLoad whenever #rtsFrame loads.
 */
using System;
using System.Web.UI;
namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class RTSJsonView : UserControlBase
    {
        public string LocalDynaPath { get; set; }

        public string FrameSrc 
        {
            get { return string.Format("./html/{0}", LocalDynaPath); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "$('#rtsFrame').on('load',function() { rtsLoad(); });", true);
        }
    }
}
