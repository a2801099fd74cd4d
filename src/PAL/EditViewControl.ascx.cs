using IXVEVO.PC.PAL.PresentationModel;
using System;


namespace IXVEVO.PC.Web.UI.UserSite.PAL
{

    /// <summary>
    /// Displays an edit view as supplied by PAL.
    /// </summary>
    public partial class EditViewControl : PALUserControl
    {
        /// <summary>
        /// Empty on purpose: the markup supplies the whole edit view, so nothing is set up on load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
