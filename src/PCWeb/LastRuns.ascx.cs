/*
 * Exposes the runs presenter, fetched anew from the hosting page on each access.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class LastRuns : IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.iPCViewControl
    {

        public IXVEVO.PC.Web.Presentation.Api.IRunsPresenter Presenter
        {
            get { return IPC.Presenter.GetRunsPresenter(); }
        }

    }
}
