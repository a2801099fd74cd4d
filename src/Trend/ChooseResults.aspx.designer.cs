namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class ChooseResults
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelSelectRuns;

        protected global::System.Web.UI.WebControls.Label lblProject;

        protected global::Telerik.Web.UI.RadComboBox ddlProjects;

        protected global::System.Web.UI.WebControls.Label lblTestSet;

        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderSelectTestSet;

        protected global::System.Web.UI.WebControls.Label lblLoadTest;

        protected global::Telerik.Web.UI.RadComboBox ddlLoadTests;

        protected global::System.Web.UI.WebControls.ImageButton imgBtnGo;

        protected global::System.Web.UI.UpdatePanel UpdatePanelGrid;

        protected global::Telerik.Web.UI.RadGrid list;

        protected global::System.Web.UI.WebControls.Label lblMultiNote;

        protected global::System.Web.UI.WebControls.Label lblSelectedRuns;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTestSetID;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedLoadTestID;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedRunIDs;

        protected global::System.Web.UI.WebControls.HiddenField hidIsChangeWasMade;

        protected global::System.Web.UI.WebControls.Button btnRefreshAfterTimeRange;
    }
}
