// Stand-in for the AJAX control toolkit, written for this project from how its pages call it: what the production-analysis pages add.

namespace AjaxControlToolkit
{
    public partial class CollapsiblePanelExtender
    {
        public bool SuppressPostBack { get; set; }
    }
}
