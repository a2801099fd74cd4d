/*
 * Shows the wizard's introduction step and stores the user's skip-introduction choice in
 * Wizard.SkipIntroduction as "1" or "0".
 */
namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// the SLA wizard introduction step.
    /// </summary>
    public partial class WizardStartStep : SLAManageLoadTestUserControlBase
    {
        #region Handlers
        protected void Page_Load(object sender, EventArgs e)
        {   
            cbSkipThisPage.Attributes["onclick"] = "SetClickedCheckbox('SkipThisPage')";
            // Only the first load reads the stored choice; postbacks keep the posted checkbox
            // state.
            if (!IsPostBack)
                cbSkipThisPage.Checked = Wizard.SkipIntroduction == "1";
        }

        protected override void OnPreRender(EventArgs e)
        {
            IsCheckBoxClicked();
            base.OnPreRender(e);
        }

        private void IsCheckBoxClicked() 
        {
            // A non-empty hidden field marks a click, so the choice is saved only then; clearing
            // the field stops the next postback from saving it again.
            if (hidClickedCheckBox.Value != string.Empty) 
            {
                Wizard.SkipIntroduction = cbSkipThisPage.Checked ? "1" : "0";
            }
            hidClickedCheckBox.Value = string.Empty;
        }
        #endregion
    }
}
