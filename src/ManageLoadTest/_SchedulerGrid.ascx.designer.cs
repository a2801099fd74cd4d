namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class _SchedulerGrid
    {
        protected global::Telerik.Web.UI.RadToolBar schedulerToolbar;
        protected global::Telerik.Web.UI.RadToolBarSplitButton toolAddAction;
        protected global::Telerik.Web.UI.RadToolBarButton toolStartVusersAction;
        protected global::Telerik.Web.UI.RadToolBarButton toolDurationAction;
        protected global::Telerik.Web.UI.RadToolBarButton toolStopVusersAction;
        protected global::Telerik.Web.UI.RadToolBarButton toolDeleteAction;
        protected global::Telerik.Web.UI.RadToolBarButton toolSplitAction;
        protected global::Telerik.Web.UI.RadToolBarButton toolApplyAction;
        protected global::System.Web.UI.UpdatePanel listActionsUpdatePanel;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell actionColumn;
        protected global::System.Web.UI.WebControls.Label ActionsTableActionColumn;
        protected global::System.Web.UI.WebControls.Label ActionsTablePropertiesColumn;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl listActionsDiv;
        protected global::System.Web.UI.WebControls.Table listActions;
        protected global::System.Web.UI.WebControls.Label txtMessagesLabel;
        protected global::System.Web.UI.UpdatePanel txtMessagesUpdatePanel;
        protected global::System.Web.UI.WebControls.Label txtMessages;
        protected global::System.Web.UI.WebControls.TextBox txtEditableRowId;
        protected global::System.Web.UI.WebControls.TextBox txtPreviousEditableRowId;
        protected global::System.Web.UI.WebControls.TextBox txtSelectedRowId;
        protected global::System.Web.UI.WebControls.HiddenField hidSelectedRowType;
        protected global::System.Web.UI.WebControls.TextBox txtActionInfo;
        protected global::System.Web.UI.WebControls.TextBox txtIsAllowChangeSelectedRow;
        protected global::System.Web.UI.WebControls.HiddenField hidIsDefaultScheduler;
        protected global::System.Web.UI.WebControls.HiddenField hidCurrSelectedGroupName;
        protected global::System.Web.UI.WebControls.HiddenField hidCaretPosition;
    }
}
