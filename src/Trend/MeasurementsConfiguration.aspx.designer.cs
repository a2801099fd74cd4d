namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class MeasurementsConfiguration
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource os;
        protected global::System.Web.UI.WebControls.HiddenField EmptyControl;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEEditRules;
        protected global::System.Web.UI.WebControls.Panel PanelEditRules;
        protected global::System.Web.UI.UpdatePanel UpdatePanelGroupRules;
        protected EditGroupRules EditGroupRulesControl;
        protected global::System.Web.UI.WebControls.Label lblTrendDataTypes;
        protected global::System.Web.UI.WebControls.Panel PanelGroups;
        protected global::System.Web.UI.WebControls.TreeView treeMeasurementGroups;
        protected global::System.Web.UI.WebControls.Label lblMeasurementPanel;
        protected global::System.Web.UI.UpdatePanel updatePanel1;
        protected global::System.Web.UI.UpdatePanel updatePanelMeasurement;
        protected global::IXVEVO.PC.Web.UI.WebControls.FilteredGridView gridview;
        protected global::System.Web.UI.WebControls.Image ImgLinkRules;
        protected global::System.Web.UI.WebControls.LinkButton linkGroupRules;
        protected global::System.Web.UI.WebControls.ListBox listFunctionsList;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnApply;
        protected global::System.Web.UI.WebControls.HiddenField IsMeasurementGroupsTreeEmpty;
        protected global::System.Web.UI.WebControls.HiddenField CurWebPartID;
        protected global::System.Web.UI.WebControls.HiddenField CurReportID;
        protected global::System.Web.UI.WebControls.HiddenField SelectedMeasurementGroupID;
        protected global::System.Web.UI.WebControls.HiddenField SelectedMeasurementGroupName;
        protected global::System.Web.UI.WebControls.HiddenField SelectedMeasurementGroupLongName;
        protected global::System.Web.UI.WebControls.HiddenField AllGroupMeasurementIDs;
        protected global::System.Web.UI.WebControls.HiddenField Last_SelectedMeasurementIDs;
        protected global::System.Web.UI.WebControls.HiddenField Current_SelectedMeasurementIDs;
        protected global::System.Web.UI.WebControls.HiddenField Current_NewSelectedMeasurementIDs;
        protected global::System.Web.UI.WebControls.HiddenField Current_NewDeselectedMeasurementIDs;
        protected global::System.Web.UI.WebControls.HiddenField Current_SelectAll;
        protected global::System.Web.UI.WebControls.HiddenField Last_SelectAll;
        protected global::System.Web.UI.WebControls.HiddenField AreTransactionsOptionsSupported;
        protected global::System.Web.UI.WebControls.HiddenField Last_SelectedStatisticalFunctions;
        protected global::System.Web.UI.WebControls.HiddenField Current_SelectedStatisticalFunctions;
        protected global::System.Web.UI.WebControls.HiddenField Last_GroupHasRules;
        protected global::System.Web.UI.WebControls.HiddenField Current_GroupHasRules;
        protected global::System.Web.UI.WebControls.HiddenField Last_GroupRules;
        protected global::System.Web.UI.WebControls.HiddenField Current_GroupRules;
        protected global::System.Web.UI.WebControls.HiddenField AreStatisticalFunctionsSelectionChanged;
        protected global::System.Web.UI.WebControls.HiddenField AreNewMeasurementsAdded;
        protected global::System.Web.UI.WebControls.HiddenField AreMeasurementsRemoved;
        protected global::System.Web.UI.WebControls.HiddenField AreGroupRulesChanged;
        protected global::System.Web.UI.WebControls.HiddenField ChangeWasMade;
    }
}
