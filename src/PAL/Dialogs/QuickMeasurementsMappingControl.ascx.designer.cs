namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class QuickMeasurementsMappingControl
    {
        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected global::Telerik.Web.UI.RadGrid mappingList;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblErr;

        protected global::System.Web.UI.WebControls.Label lblErr;

        protected global::System.Web.UI.UpdatePanel panelLegend;

        protected global::System.Web.UI.HtmlControls.HtmlTable LegendTable;

        protected global::System.Web.UI.WebControls.ImageButton imgLegendArrow;

        protected global::System.Web.UI.WebControls.Label lblLegendTitle;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow LegendRow;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LegendDiv;

        protected global::System.Web.UI.UpdatePanel panelRefresh;

        protected global::System.Web.UI.WebControls.Table Legend;

        protected global::System.Web.UI.WebControls.HiddenField hidLegendHeaderStyle;

        protected global::System.Web.UI.WebControls.HiddenField hidNumberOfImportedMappings;

        protected global::System.Web.UI.WebControls.HiddenField hidNumberOfImportedGroups;

        protected global::System.Web.UI.UpdatePanel UpdatePanelMsgs;

        protected global::System.Web.UI.WebControls.Label lblMessages;
    }
}
