// Stand-in for the AJAX control toolkit, written for this project from how the load-test designer's pages call it: an animation adds only client behaviour.
using System.Web.UI;

namespace AjaxControlToolkit
{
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
