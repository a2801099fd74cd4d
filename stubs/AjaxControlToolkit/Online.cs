// Stand-in for the AJAX control toolkit, written for this project from how the online pages call it: a modal popup's panel shows from the server's Show() until its Hide() (kept across postbacks, as the open popup stays open in the browser); hidden, the panel is still rendered with display:none so that its controls post back.
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public partial class ModalPopupExtender : ExtenderControlBase
    {
        public string PopupControlID { get; set; }
        public string BackgroundCssClass { get; set; }
        public string CancelControlID { get; set; }
        public string OkControlID { get; set; }

        private bool Shown
        {
            get { return ViewState["Shown"] != null && (bool)ViewState["Shown"]; }
            set { ViewState["Shown"] = value; }
        }

        public void Show()
        {
            Shown = true;
        }

        public void Hide()
        {
            Shown = false;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            var popup = string.IsNullOrEmpty(PopupControlID) || NamingContainer == null ? null : NamingContainer.FindControl(PopupControlID) as WebControl;
            if (popup != null)
                popup.Style["display"] = Shown ? "block" : "none";
        }
    }

    public partial class FilteredTextBoxExtender
    {
        public string InvalidChars { get; set; }
    }
}
