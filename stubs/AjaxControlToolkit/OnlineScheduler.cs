// Stand-in for the AJAX control toolkit's drag panel, which only lets the browser move a panel: it renders nothing.
namespace AjaxControlToolkit
{
    public partial class DragPanelExtender : ExtenderControlBase
    {
        public string DragHandleID { get; set; }
    }
}
