namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class WizardStartStep
    {
        protected global::System.Web.UI.WebControls.Label Title;

        protected global::System.Web.UI.WebControls.Literal litIntro;

        protected global::System.Web.UI.WebControls.CheckBox cbSkipThisPage;

        protected global::System.Web.UI.WebControls.HiddenField hidClickedCheckBox;
    }
}
