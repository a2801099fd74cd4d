// Stand-in for the AJAX control toolkit, written for this project from how its pages call it: the modal pop-up extender
// of the production-analysis dashboard. Without client script the pop-up's panel is simply part of the page.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public partial class ModalPopupExtender : ExtenderControlBase
    {
        [IDReferenceProperty]
        public string PopupControlID { get; set; }
        [IDReferenceProperty]
        public string CancelControlID { get; set; }
        public string BackgroundCssClass { get; set; }
    }

    public partial class CollapsiblePanelExtender
    {
        public bool SuppressPostBack { get; set; }
    }
}
