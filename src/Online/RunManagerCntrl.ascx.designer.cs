namespace IXVEVO.PC.Web.UI.UserSite.Online
{
    public partial class RunManagerCntrl
    {
        protected global::System.Web.UI.UpdatePanel MainToolBarUpdatePanel;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.MainToolBarCntrl MainToolBarCntrl;

        protected global::System.Web.UI.UpdatePanel VusersContextMenuUpdatePanel;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.VusersContextMenuCntrl VusersContextMenu;

        protected global::System.Web.UI.UpdatePanel MultiViewUpdatePanel;

        protected global::Telerik.Web.UI.RadMultiPage RunManagerMultiPage;

        protected global::Telerik.Web.UI.RadPageView GraphsRadPageView;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.GraphsCntrl Graphs;

        protected global::Telerik.Web.UI.RadPageView StatusRadPageView;

        protected global::IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.RunStatusCntrl RunStatus;

        protected global::Telerik.Web.UI.RadPageView TransactionsRadPageView;

        protected global::IXVEVO.PC.Web.UI.Online.RunTransactionsCntrl Transactions;

        protected global::Telerik.Web.UI.RadPageView MessagesRadPageView;

        protected global::IXVEVO.PC.Web.UI.Online.RunOutputMessagesCntrl OutputMessages;

        protected global::System.Web.UI.WebControls.Button btnFilter;
    }
}
