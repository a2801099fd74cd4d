// Stand-in for the AJAX control toolkit: what the trend pages add (a collapsible panel's toggle image, client behaviour only).

namespace AjaxControlToolkit
{
    public partial class CollapsiblePanelExtender
    {
        public string ImageControlID { get; set; }
        public string ExpandedImage { get; set; }
        public string CollapsedImage { get; set; }
    }
}
