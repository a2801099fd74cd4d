namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class StopLoadTest
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelAllData;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioDoNothing;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioCollate;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RadioCollateAndAnalyse;
        protected global::System.Web.UI.WebControls.Image infoIcon;
        protected global::IXVEVO.PC.Web.UI.UserSite.General.CheckBoxHPX chcBoxFreeTimeSlot;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.Button _btnOk;
        protected global::System.Web.UI.WebControls.Button _btnCancel;
    }
}
