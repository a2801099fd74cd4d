/*
 * Runs the add-tab dialog on the dashboard page. On first load it builds an HTML warning box for
 * the name validator. On OK it creates the tab through the presenter, selects it, reloads the tab
 * titles and asks the client to refresh.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using HelpButton = IXVEVO.PC.Web.UI.UserSite.General.HelpButton;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
	public partial class AddTabControl : IXVEVO.PC.PAL.PresentationModel.PALUserControl
	{

		#region control page handler

		protected void Page_Load(object sender, EventArgs e)
		{
		    if (!IsPostBack)
		    {
		       UpdateErrorMessage();
		    }
		}

	    private void UpdateErrorMessage()
	    {
		    // The validator message is raw HTML: a fixed-width table holding the warning icon and
		    // the localized text.
		    RFVName.ErrorMessage =
		        //style used to set widht to size of content
		        string.Format(
		            "<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>",
		            GetLocalResourceObject("RFVNameResource1.ErrorMessage"),
		            Web.UI.UserSite.Images.ConstImages.WARNING_IMAGE);
	    }

	    protected void btnOK_Click(object sender, EventArgs e)
	    {
	        int retId = PAL.Presenter.GetDashboardPresenter().CreateNewTab(txtTabName.Text);
	        // Clears the box so the dialog opens empty the next time it is shown.
	        txtTabName.Text = string.Empty;
	        PALDashboard.ChangeActiveTab(retId);
	        PALDashboard.ActiveTabIndex = PALDashboard.DashboardPresenter.NumOfConstTabs;
	        PALDashboard.ReloadTabsTitles();
	        // A new GUID key makes each registration distinct, so the Refresh script is emitted on
	        // every click.
	        ScriptManager.RegisterClientScriptBlock(PALDashboard, GetType(), Guid.NewGuid().ToString(), "Refresh();", true);
	    }
	    #endregion

        #region helper


        Default PALDashboard
        {
            // Is null unless the hosting page is a Default page, and btnOK_Click dereferences it
            // without checking.
            get { return ParentPage as Default; }
        }

		#endregion
	}
}
