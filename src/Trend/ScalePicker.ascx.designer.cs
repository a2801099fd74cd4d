namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class ScalePicker
    {
        protected global::System.Web.UI.WebControls.Label lblScqlPickerHeader;

        protected global::System.Web.UI.WebControls.Table tblScalePicker;

        protected global::System.Web.UI.WebControls.TableRow trPickScale;

        protected global::System.Web.UI.WebControls.TableCell tcPickScale;

        protected global::System.Web.UI.WebControls.Label lblPickScale;

        protected global::System.Web.UI.WebControls.DropDownList ddlPickScale;

        protected global::System.Web.UI.WebControls.TableRow trApplyToAll;

        protected global::System.Web.UI.WebControls.TableCell tcApplyToAll;

        protected global::System.Web.UI.WebControls.CheckBox chkApplyToAll;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnScalePickerOk;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnScalePickerCancel;

        protected global::System.Web.UI.WebControls.HiddenField hidWpID1;

        protected global::System.Web.UI.WebControls.HiddenField hidWpID2;

        protected global::System.Web.UI.WebControls.HiddenField hidMsrIndex;
    }
}
