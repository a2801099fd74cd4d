// Stand-in for the AJAX control toolkit, written for this project from how the load-test designer's pages call it: a modal popup shows its panel when the server asks, an animation adds only client behaviour.
using System.Web.UI;

namespace AjaxControlToolkit
{
    /// <summary>Shows the popup panel (PopupControlID) only after Show() on the server; hidden (display:none, its controls still post back) otherwise.</summary>
    public partial class ModalPopupExtender : ExtenderControlBase
    {
        private bool _shown;

        public string PopupControlID { get; set; }
        public string BackgroundCssClass { get; set; }
        public string CancelControlID { get; set; }
        public string OkControlID { get; set; }

        public void Show()
        {
            _shown = true;
        }

        public void Hide()
        {
            _shown = false;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            var popup = string.IsNullOrEmpty(PopupControlID) || NamingContainer == null ? null : NamingContainer.FindControl(PopupControlID) as System.Web.UI.WebControls.WebControl;
            if (popup != null)
                popup.Style[HtmlTextWriterStyle.Display] = _shown ? "" : "none";
        }
    }

    public partial class AnimationExtender : ExtenderControlBase
    {
    }
}

namespace AjaxControlToolkit
{
    /// <summary>Keeps a text box's input to a mask (e.g. 99:99:99) in the browser; the server reads the text as typed.</summary>
    public partial class MaskedEditExtender : ExtenderControlBase
    {
        public string Mask { get; set; }
        public bool ClearMaskOnLostFocus { get; set; }
        public string CultureName { get; set; }
    }
}
