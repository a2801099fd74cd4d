/*
 * Base for PAL views that need the web-layer presenter. IPCPresenter fetches it from the session
 * and creates one when it is absent, so all such controls in one session share a single instance.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    using IXVEVO.PC.Web.Presentation.Api;
    using IXVEVO.PC.Web.Presentation.Impl;
    using System.Web;

    /// <summary>
    /// This class is used as base for each pal view that requires access to the data stored in the UserControlBase presenter
    /// </summary>
    public class PALWithIPCPresenterUserControl : IXVEVO.PC.PAL.PresentationModel.PALUserControl
    {
        protected IXVEVO.PC.Web.Presentation.Api.IPresenter _presenter;


        public IXVEVO.PC.Web.Presentation.Api.IPresenter IPCPresenter
        {
            get
            {
                if (_presenter == null)
                {
                    // Requires HttpContext.Current. A new presenter is stored under the shared
                    // key, and a session value of another type yields null through the as cast.
                    if (HttpContext.Current.Session[UserControlBase.iPCPresenterKey] == null)
                    {
                        _presenter = new IXVEVO.PC.Web.Presentation.Impl.Presenter();
                        HttpContext.Current.Session[IXVEVO.PC.Web.UI.UserControlBase.iPCPresenterKey] = _presenter;
                    }
                    else
                    {
                        _presenter = HttpContext.Current.Session[IXVEVO.PC.Web.UI.UserControlBase.iPCPresenterKey] as IPresenter;
                    }
                }
                return _presenter;
            }
        }
    }    
}
