// Stand-in for the AJAX control toolkit, written for this project from how its pages call it.
// Extenders only add client-side behaviour to their target control; without client script they render
// nothing and post nothing: a collapsible panel stays expanded, a filtered text box accepts any text.
using System;
using System.ComponentModel;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public abstract partial class ExtenderControlBase : Control
    {
        [IDReferenceProperty]
        public string TargetControlID { get; set; }
        public string BehaviorID { get; set; }
        public bool Enabled { get; set; } = true;

        protected override void Render(HtmlTextWriter writer) { }
    }

    [Flags]
    public enum FilterTypes { Custom = 1, Numbers = 2, UppercaseLetters = 4, LowercaseLetters = 8 }

    public partial class FilteredTextBoxExtender : ExtenderControlBase
    {
        public FilterTypes FilterType { get; set; } = FilterTypes.Custom;
        public string ValidChars { get; set; }
    }

    public partial class CollapsiblePanelExtender : ExtenderControlBase
    {
        [IDReferenceProperty]
        public string CollapseControlID { get; set; }
        [IDReferenceProperty]
        public string ExpandControlID { get; set; }
        public bool Collapsed { get; set; }
    }
}
