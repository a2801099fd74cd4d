namespace IXVEVO.PC.Web.UI.RuntimeOperations
{
    public partial class RunTimeOperations
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Table tblRunTimeOperations;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddOperations;

        protected global::System.Web.UI.WebControls.Button btnExecute;

        protected global::System.Web.UI.WebControls.Table tblParameters;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtReturnValue;

        protected global::System.Web.UI.WebControls.TableCell TableCell1;

        protected global::System.Web.UI.WebControls.Button btnStop;

        protected global::System.Web.UI.WebControls.RadioButtonList rblStopOptions;

        protected global::System.Web.UI.WebControls.CheckBox cbSlashTS;

        protected global::System.Web.UI.WebControls.CheckBox cbStopNow;
    }
}
