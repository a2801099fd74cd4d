// Stand-in for the AJAX control toolkit, written for this project from how the online pages call it: a modal popup shows its panel only after the server asks (Show), hidden otherwise.
namespace AjaxControlToolkit
{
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
            var popup = string.IsNullOrEmpty(PopupControlID) || NamingContainer == null ? null : NamingContainer.FindControl(PopupControlID);
            if (popup != null)
                popup.Visible = _shown;
        }
    }
}

namespace AjaxControlToolkit
{
    public partial class FilteredTextBoxExtender
    {
        public string InvalidChars { get; set; }
    }
}
