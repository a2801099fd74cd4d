/*
 * Groups the IP range grid and the URL grid for one data set, and forwards the selected data-set
 * id to both children.
 */
using System;
using IXVEVO.PC.PAL.PresentationModel;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Application Locations, Urls, IPs control
    /// </summary>
    public class ApplicationLocation : PALUserControl
    {
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected ApplicationLocationIPs ApplicationLocationIPsControl;
        protected ApplicationLocationURLs ApplicationLocationURLsControl;

        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets current dataset id
        /// </summary>
        public void SetDataSetID(int dsID)
        {
            // Both child grids take their data set only from this id, and they need it before
            // their pre-render rebind; the structure tree calls this from its Page_Load.
            this.ApplicationLocationIPsControl.SetDataSetID(dsID);
            this.ApplicationLocationURLsControl.SetDataSetID(dsID);
        }
        
    }
}
