/*
 * Contract for controls that receive a workload Presenter through a single setter method.
 */
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    internal interface IPresenterControl
    {
        void SetControlPresenter(Presenter presenter);
    }
}
