namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {

    public partial class _GOSGrid {

        protected global::System.Web.UI.UpdatePanel listActionsUpdatePanel;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell actionColumn;

        protected global::System.Web.UI.WebControls.Label ActionsTableActionColumn;

        protected global::System.Web.UI.WebControls.Label ActionsTablePropertiesColumn;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl listActionsDiv;

        protected global::Telerik.Web.UI.RadNumericTextBox ReachGoalNumericTextBox;

        protected global::Telerik.Web.UI.RadTextBox TransactionTextBox;

        protected global::Telerik.Web.UI.RadNumericTextBox minVusers;

        protected global::Telerik.Web.UI.RadNumericTextBox maxVusers;

        protected global::System.Web.UI.WebControls.TextBox RunForTextBox1;

        protected global::System.Web.UI.WebControls.Label lblTargetAchieved;

        protected global::AjaxControlToolkit.MaskedEditExtender runForMask;

        protected global::Telerik.Web.UI.RadComboBox GoalMissedComboBox;

        protected global::System.Web.UI.WebControls.HiddenField goalDefenitionType;

        protected global::System.Web.UI.WebControls.Button HiddenBtn;

        protected global::System.Web.UI.WebControls.Label txtMessagesLabel;

        protected global::System.Web.UI.UpdatePanel txtMessagesUpdatePanel;

        protected global::System.Web.UI.WebControls.Label txtMessages;
    }
}
