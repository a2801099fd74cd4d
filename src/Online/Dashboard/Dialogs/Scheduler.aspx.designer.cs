using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Online;
using SchedulerUI;
using SchedulerUI.Graph;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public partial class Scheduler
    {
        protected global::System.Web.UI.WebControls.Label GosLabel;

        protected global::System.Web.UI.UpdatePanel UpdatePanelSchedulerRunTimeSchedulerActions;

        protected global::Telerik.Web.UI.RadToolBar ToolBarScheduler;

        protected global::System.Web.UI.WebControls.Button btnHidInitPage;

        protected global::System.Web.UI.WebControls.Panel DragLegendPanel;

        protected global::System.Web.UI.WebControls.Panel LegendHeaderPanelFrame;

        protected global::System.Web.UI.WebControls.Panel LegendHeaderPanel;

        protected global::System.Web.UI.WebControls.Label lblLegend;

        protected global::AjaxControlToolkit.CollapsiblePanelExtender cpe;

        protected global::System.Web.UI.WebControls.Image imgCollapseLegend;

        protected global::System.Web.UI.WebControls.ImageButton imgBtnCloseLegend;

        protected global::System.Web.UI.WebControls.Panel GraphLegendInfo;

        protected global::System.Web.UI.UpdatePanel UpdatePanelSchedulerGraphLegend;

        protected global::System.Web.UI.WebControls.CheckBox GraphLegendCheckAll;

        protected global::System.Web.UI.WebControls.Label GraphLegendSeriesColorTitle;

        protected global::System.Web.UI.WebControls.Label GraphLegendSeriesNameTitle;

        protected global::System.Web.UI.WebControls.Table GraphLegendTable;

        protected global::System.Web.UI.HtmlControls.HtmlTable schedulerArea;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell PanelSchedulerInfoAndGrid;

        protected global::System.Web.UI.UpdatePanel UpdatePanelSchedulerInfo;

        protected SchedulerInfo SchedulerInfo;

        protected global::System.Web.UI.UpdatePanel UpdatePanelSchedulerGrid;

        protected SchedulerGrid SchedulerGrid;

        protected global::System.Web.UI.WebControls.TextBox txtData;

        protected global::System.Web.UI.WebControls.TextBox txtGroups;

        protected global::System.Web.UI.UpdatePanel UpdatePanelSchedulerGraph;

        protected SchedulerGraph SchedulerGraph;

        protected HelpButton btnHelp;

        protected global::System.Web.UI.WebControls.Button _btnClose;

        protected global::AjaxControlToolkit.DragPanelExtender DragPanelExtender1;
    }
}
