namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class Default
    {
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected global::System.Web.UI.UpdatePanel panelPALPanels;

        protected global::AjaxControlToolkit.ModalPopupExtender MPEAddTab;

        protected global::AjaxControlToolkit.ModalPopupExtender MPEEditViewControl;

        protected global::AjaxControlToolkit.ModalPopupExtender MPEEditViewInfoControl;

        protected global::AjaxControlToolkit.ModalPopupExtender MPEColorPicker;

        protected global::System.Web.UI.WebControls.Panel PanelAddTabUserControl;

        protected AddTabControl AddTabControl;

        protected global::System.Web.UI.WebControls.Panel PanelEditViewControl;

        protected EditViewControl EditViewControl;

        protected global::System.Web.UI.WebControls.Panel PanelEditViewInfoControl;

        protected EditViewInfoControl EditViewInfoControl;

        protected global::System.Web.UI.WebControls.Panel PanelColorPickerControl;

        protected global::IXVEVO.PC.Web.UI.UserSite.Common.ColorPicker ColorPickerControl;

        protected global::System.Web.UI.WebControls.HiddenField EmptyControl;

        protected global::System.Web.UI.UpdatePanel panelPal;

        protected PALMenuControl PALMenuControl;

        protected global::System.Web.UI.WebControls.Button btnRefreshLayout;

        protected global::Telerik.Web.UI.RadToolBar toolbar;

        protected HelpToolBarButton btnHelp;

        protected global::System.Web.UI.WebControls.HiddenField hidDoRefresh;

        protected global::System.Web.UI.WebControls.Label lblReportName;

        protected global::System.Web.UI.UpdatePanel panelPALToolBar;

        protected global::IXVEVO.PC.Web.UI.UserSite.UserControls.TabStrip tabStrip;

        protected TabOptionsControl TabOptionsControl;

        protected global::System.Web.UI.WebControls.Table tabsList;

        protected global::System.Web.UI.UpdatePanel panelPALLayout;

        protected global::IXVEVO.PC.Web.UI.WebControls.AJAXWebPartManager WebPartManager1;

        protected global::System.Web.UI.WebControls.Table TabsHolder;

        protected global::System.Web.UI.WebControls.PlaceHolder HiddenTabs;

        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTabIndex;

        protected global::System.Web.UI.WebControls.HiddenField HidActiveWebPartID;

        protected global::System.Web.UI.WebControls.HiddenField HidItemTypeID;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.Timer tmrAutoRefresh;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
