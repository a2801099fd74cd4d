// Stand-in for the server presentation layer's dashboard views (PCWebItems) and what each perspective shows, read from Seed/perspectives.json.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Presentation.Impl;

namespace IXVEVO.PC.Web.Presentation.Layout
{
    public enum LayoutType
    {
        Vertical,
        TwoRawLayout
    }

    /// <summary>The perspectives the server defines.</summary>
    public static class PCEntity
    {
        public enum Template
        {
            TestManagement = 1,
            TestLab = 2,
            Timeslots = 3
        }
    }

    /// <summary>A column of a view's grid: its title and the type of the field it shows.</summary>
    public partial class PCWebItemColumn
    {
        public string Name { get; set; }
        public string DataFieldType { get; set; }
        /// <summary>The list whose values the column's filter offers.</summary>
        public string ListName { get; set; }
        /// <summary>The column is always shown.</summary>
        public bool IsNotRemovable { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>A view the dashboard can show: its kind, its title and icon, and the control that draws it.</summary>
    public partial class PCWebItem : TemplateWebItem
    {
        public PCWebItem()
        {
            Columns = new Dictionary<string, PCWebItemColumn>();
            Visible = true;
            Enable = true;
        }

        public string Name { get; set; }
        public string Icon { get; set; }
        public string ControlPath { get; set; }
        /// <summary>Listed among the views a user can add.</summary>
        public bool Visible { get; set; }
        public bool Enable { get; set; }
        /// <summary>The view whose selection this view follows, if any.</summary>
        public ItemType? Context { get; set; }
        public Dictionary<string, PCWebItemColumn> Columns { get; set; }

        public int ItemTypeID
        {
            get { return (int)ItemType; }
        }
    }

    /// <summary>A view of a perspective, with the filter it starts with and its zone in a two-row layout.</summary>
    public partial class TemplateWebItem
    {
        public ItemType ItemType { get; set; }
        public FilterMode? DefaultFilterMode { get; set; }
        public DateRangeType? DefaultDateRangeType { get; set; }
        public string CustomValue { get; set; }
        public string ZoneInLayout { get; set; }
    }

    public partial class iPCTemplate
    {
        private List<TemplateWebItem> _items;

        /// <summary>The perspective's views; a user's own perspective starts with none.</summary>
        public List<TemplateWebItem> Items
        {
            get { return _items ?? (_items = PerspectivesSeed.Data.Templates.Where(t => t.ID == ID).SelectMany(t => t.Items).ToList()); }
        }

        public LayoutType LayoutType
        {
            get { return PerspectivesSeed.Data.Templates.Where(t => t.ID == ID).Select(t => t.LayoutType).FirstOrDefault(); }
        }

        public int FilterType { get; set; }

        public TemplateWebItem GetItemByItemType(ItemType itemType)
        {
            return Items.FirstOrDefault(i => i.ItemType == itemType);
        }
    }

    public partial class PCWebItemHelper
    {
        /// <summary>The views by item type id.</summary>
        public Dictionary<string, PCWebItem> PCWebItems
        {
            get { return PerspectivesSeed.Data.Views.ToDictionary(v => v.ItemTypeID.ToString()); }
        }
    }

    public class PerspectivesSeed
    {
        public List<PCWebItem> Views = new List<PCWebItem>();
        public List<TemplateViews> Templates = new List<TemplateViews>();

        public class TemplateViews
        {
            public int ID;
            public LayoutType LayoutType;
            public List<TemplateWebItem> Items = new List<TemplateWebItem>();
        }

        public static PerspectivesSeed Data
        {
            get { return StandInData.Get<PerspectivesSeed>("perspectives"); }
        }
    }
}
