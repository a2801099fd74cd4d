// Telerik stand-in: what the trend pages add to the controls (an item's place in its combo box).
namespace Telerik.Web.UI
{
    public partial class RadComboBoxItem
    {
        /// <summary>The item's place among its combo box's items, or -1.</summary>
        public int Index
        {
            get
            {
                var combo = Parent as RadComboBox;
                return combo == null ? -1 : combo.Items.IndexOf(this);
            }
        }
    }
}

namespace Telerik.Web.UI
{
    public partial class RadComboBox
    {
        /// <summary>The drop-down's greatest height (client behaviour only).</summary>
        public System.Web.UI.WebControls.Unit MaxHeight { get; set; }
        public string OnClientDropDownClosed { get; set; }
    }

    public partial class GridGroupHeaderItem
    {
        private readonly System.Collections.Generic.Dictionary<string, object> _aggregates = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>The group's row among the grid's rows.</summary>
        public int RowIndex
        {
            get { return Parent == null ? -1 : Parent.Controls.IndexOf(this); }
        }

        /// <summary>The group's aggregate values by name (none are computed).</summary>
        public System.Collections.Generic.Dictionary<string, object> AggregatesValues
        {
            get { return _aggregates; }
        }
    }
}
