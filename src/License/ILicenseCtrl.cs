/*
 * Contract for a control that exposes a settable license ID and its LicensePresenter.
 */
using IXVEVO.PC.Licenses.Presenters;

namespace IXVEVO.PC.Web.UI.UserSite.License
{
    internal interface ILicenseCtrl
    {
        int LicenseId { get; set; }
        LicensePresenter Presenter { get; set; }
    }
}
