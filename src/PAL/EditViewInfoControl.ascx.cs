/*
 * Lets the user rename the dashboard's active web part. On load it builds the name validator's
 * HTML error box. On OK it sends the HTML-encoded name to the dashboard presenter only when it
 * differs from the current title.
 */
using IXVEVO.PC.Web.UI.WebControls;
using System;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class EditViewInfoControl : PALUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Wraps the localized message and the warning image in a small HTML table, so the
            // validator shows an icon beside the text.
            RFVName.ErrorMessage = String.Format("<table class='InfoMessage' style='width:200px;'>" +
                                                 "<tr><td><img src='{1}' /></td><td>{0}</td></tr>" +
                                                 "</table>", GetLocalResourceObject("ViewNameErrorMessage"), IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.WARNING_IMAGE);
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            BaseWebPart activeWebPart = PALDashboard.ActiveWebPart;

            String viewName = Server.HtmlEncode(txtViewName.Text);
            if (activeWebPart.Title != viewName)
            {
                IDashboardPresenter api = PALDashboard.Presenter.GetDashboardPresenter();
                // The presenter's return value becomes the title, not the typed text, because the
                // two may differ.
                viewName = api.RenameWebPartName(activeWebPart.WebPartID, viewName);
                activeWebPart.Title = viewName;
            }
        }
        protected Default PALDashboard
        {
            get { return this.ParentPage as Default; }
        }

    }
}
