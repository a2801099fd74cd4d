namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class Default
    {
        protected global::System.Web.UI.UpdatePanel panelTrending;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::IXVEVO.PC.Web.UI.WebControls.AJAXWebPartManager WebPartManager1;
        protected global::System.Web.UI.WebControls.Button btnRefreshLayout;
        protected global::System.Web.UI.WebControls.Label lblReportName;
        protected global::IXVEVO.PC.Web.UI.UserSite.UserControls.TabStrip tabStrip;
        protected global::Telerik.Web.UI.RadToolBar toolbar;
        protected global::System.Web.UI.WebControls.Table TabsHolder;
        protected global::System.Web.UI.WebControls.PlaceHolder HiddenTabs;
        protected global::System.Web.UI.WebControls.PlaceHolder DynamicLayoutHolder;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEAddTab;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEColorPicker;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEScalePicker;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEEditTrendViewControl;
        protected global::AjaxControlToolkit.ModalPopupExtender MPEEditTrendViewInfoControl;
        protected global::System.Web.UI.WebControls.Panel PanelAddTabUserControl;
        protected global::IXVEVO.PC.Web.UI.UserSite.Trend.AddTabControl AddTabControl;
        protected global::System.Web.UI.WebControls.Panel PanelColorPickerControl;
        protected global::IXVEVO.PC.Web.UI.UserSite.Common.ColorPicker ColorPickerControl;
        protected global::System.Web.UI.WebControls.Panel PanelScalePickerControl;
        protected global::IXVEVO.PC.Web.UI.UserSite.Trend.ScalePicker ScalePickerControl;
        protected global::System.Web.UI.WebControls.Panel PanelEditTrendViewControl;
        protected global::IXVEVO.PC.Web.UI.UserSite.Trend.EditTrendViewControl EditTrendViewControl;
        protected global::System.Web.UI.WebControls.Panel PanelEditTrendViewInfoControl;
        protected global::IXVEVO.PC.Web.UI.UserSite.Trend.EditTrendViewInfoControl EditTrendViewInfoControl;
        protected global::System.Web.UI.WebControls.ImageButton imgAddWebParts;
        protected global::System.Web.UI.WebControls.Label lblAddViewsToTab;
        protected global::System.Web.UI.WebControls.ImageButton imgBtnEditTab;
        protected global::System.Web.UI.WebControls.Label lblTabOptionEdit;
        protected global::System.Web.UI.WebControls.ImageButton imgBtnMoveLeft;
        protected global::System.Web.UI.WebControls.Label lblMoveTabLeft;
        protected global::System.Web.UI.WebControls.ImageButton imgBtnMoveRight;
        protected global::System.Web.UI.WebControls.Label lblMoveTabRight;
        protected global::System.Web.UI.WebControls.ImageButton imgBtnDeleteTab;
        protected global::System.Web.UI.WebControls.Label lblTabOptionDelete;
        protected global::System.Web.UI.WebControls.Table tabsList;
        protected global::IXVEVO.PC.Web.UI.UserSite.Trend.WebPartMenuControl WebPartMenuControl;
        protected global::System.Web.UI.WebControls.HiddenField HidIsNeedToRefresh;
        protected global::System.Web.UI.WebControls.HiddenField HidSelectedTabIndex;
        protected global::System.Web.UI.WebControls.HiddenField HidTabsCount;
        protected global::System.Web.UI.WebControls.HiddenField HidActiveWebPartID;
        protected global::System.Web.UI.WebControls.HiddenField HidActiveWebPartTypeID;
        protected global::System.Web.UI.WebControls.HiddenField HidActiveWebPartTitle;
        protected global::System.Web.UI.WebControls.HiddenField EmptyControl;
        protected global::System.Web.UI.WebControls.HiddenField HidIsTabIndexChanged;
        protected global::System.Web.UI.WebControls.HiddenField hidReportID;
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
