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
