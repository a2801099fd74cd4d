namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AssignTestToTestSet
    {
        protected global::System.Web.UI.WebControls.Panel PanelCreateNewTest;

        protected global::System.Web.UI.WebControls.Label lblTestPlanTitle;

        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderTestPlan;

        protected global::System.Web.UI.WebControls.Label lblCreateMessagesTitle;

        protected global::System.Web.UI.WebControls.Label lblCreateMessages;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
