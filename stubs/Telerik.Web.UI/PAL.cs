// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it: the pieces the
// production-analysis pages add. A toolbar drop-down renders its buttons as links that post back to the drop-down with
// the button's index (__EVENTARGUMENT) and raises the toolbar's ButtonClick with that button. A panel bar renders its
// items' content templates (single instance, so their controls are the page's fields). A list view repeats its item
// template for each item of its data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadToolBarDropDown : RadToolBarItem, IPostBackEventHandler
    {
        public RadToolBarDropDown()
        {
            ItemTemplate = new NoTemplate();
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            var toolBar = Parent as RadToolBar;
            if (toolBar != null && int.TryParse(eventArgument, out index) && index >= 0 && index < Buttons.Count)
                toolBar.RaiseButtonClick(Buttons[index]);
        }

        /// <summary>The drop-down's text, then each of its visible buttons (a link when it is enabled and posts back).</summary>
        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            w.AddAttribute(HtmlTextWriterAttribute.Class, "rtbDropDown");
            if (!string.IsNullOrEmpty(ToolTip)) w.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
            w.RenderBeginTag(HtmlTextWriterTag.Span);
            ControlItem.RenderImage(w, this, ImageUrl);
            w.WriteEncodedText(Text);
            var enabled = Enabled && (Parent == null || Parent is WebControl == false || ((WebControl)Parent).Enabled);
            for (int i = 0; i < Buttons.Count; i++)
            {
                var button = Buttons[i];
                if (!button.Visible) continue;
                if (!string.IsNullOrEmpty(button.CommandName)) w.AddAttribute("data-command", button.CommandName);
                if (!string.IsNullOrEmpty(button.CommandArgument)) w.AddAttribute("data-argument", button.CommandArgument);
                if (!string.IsNullOrEmpty(button.ToolTip)) w.AddAttribute(HtmlTextWriterAttribute.Title, button.ToolTip);
                if (enabled && button.Enabled)
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Href, button.PostBack ? "javascript:" + Page.ClientScript.GetPostBackEventReference(this, i.ToString()) : "#");
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                }
                else
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                    w.RenderBeginTag(HtmlTextWriterTag.Span);
                }
                ControlItem.RenderImage(w, this, button.ImageUrl);
                w.WriteEncodedText(button.Text);
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }

        private class NoTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
            }
        }
    }

    public partial class RadToolBar
    {
        internal void RaiseButtonClick(RadToolBarItem item)
        {
            ButtonClick?.Invoke(this, new RadToolBarEventArgs(item));
        }
    }

    public enum TabStripScrollButtonsPosition
    {
        Left,
        Middle,
        Right
    }

    public partial class RadTabStrip
    {
        public string OnClientContextMenu { get; set; }
        public string OnClientTabSelecting { get; set; }
        public TabStripScrollButtonsPosition ScrollButtonsPosition { get; set; }
        public bool PerTabScrolling { get; set; }
        public bool ScrollChildren { get; set; }

        public RadTab SelectedTab
        {
            get { return Tabs.FirstOrDefault(t => t.Selected); }
        }
    }

    public partial class RadTabCollection
    {
        public RadTab FindTabByValue(string value)
        {
            return this.FirstOrDefault(t => t.Value == value);
        }
    }

    /// <summary>An item of a panel bar: its text and the controls of its content template.</summary>
    public partial class RadPanelItem : ControlItem
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single), Browsable(false)]
        public ITemplate ContentTemplate { get; set; }

        public bool Expanded { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (ContentTemplate != null && Controls.Count == 0)
                ContentTemplate.InstantiateIn(this);
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            w.AddAttribute(HtmlTextWriterAttribute.Class, "rpItem");
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            w.RenderBeginTag(HtmlTextWriterTag.H3);
            w.WriteEncodedText(Text);
            w.RenderEndTag();
            RenderChildren(w);
            w.RenderEndTag();
        }
    }

    public partial class RadPanelItemCollection : ControlItemCollection<RadPanelItem>
    {
        internal RadPanelItemCollection(Control owner) : base(owner) { }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadPanelBar : RadWebControl, INamingContainer
    {
        private RadPanelItemCollection _items;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadPanelItemCollection Items { get { return _items ?? (_items = new RadPanelItemCollection(this)); } }

        public RadPanelItem FindItemByValue(string value)
        {
            return Items.FirstOrDefault(i => i.Value == value);
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            foreach (var item in Items) item.RenderControl(w);
        }
    }

    public partial class RadListViewDataItem : Control, INamingContainer, IDataItemContainer
    {
        public RadListViewDataItem(object dataItem, int index)
        {
            DataItem = dataItem;
            DataItemIndex = index;
        }

        public object DataItem { get; private set; }
        public int DataItemIndex { get; private set; }
        public int DisplayIndex { get { return DataItemIndex; } }
    }

    public partial class RadListViewNeedDataSourceEventArgs : EventArgs
    {
    }

    public delegate void RadListViewNeedDataSourceEventHandler(object sender, RadListViewNeedDataSourceEventArgs e);

    /// <summary>Repeats its item template for each item of the data source it gets on Rebind.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadListView : RadWebControl, INamingContainer
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadListViewDataItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }

        public object DataSource { get; set; }

        public event RadListViewNeedDataSourceEventHandler NeedDataSource;

        public void Rebind()
        {
            NeedDataSource?.Invoke(this, new RadListViewNeedDataSourceEventArgs());
            Controls.Clear();
            var index = 0;
            foreach (var dataItem in (DataSource as IEnumerable) ?? new object[0])
            {
                var item = new RadListViewDataItem(dataItem, index++);
                if (ItemTemplate != null) ItemTemplate.InstantiateIn(item);
                Controls.Add(item);
                item.DataBind();
            }
        }
    }

    /// <summary>Settings of the page's ajax manager for a content page; the stand-in's pages post back whole.</summary>
    public partial class RadAjaxManagerProxy : Control
    {
    }

    public partial class RadListBox
    {
        public bool EnableDragAndDrop { get; set; }

        /// <summary>Moves the items from the source list box to the destination.</summary>
        public void Transfer(IEnumerable<RadListBoxItem> items, RadListBox source, RadListBox destination)
        {
            foreach (var item in items.ToList())
            {
                source.Items.Remove(item);
                destination.Items.Add(item);
            }
        }
    }

    public partial class RadTreeNode
    {
        public bool AllowDrag { get; set; } = true;
    }

    public partial class NumberFormat
    {
        public int DecimalDigits { get; set; } = 2;
    }

    public partial class RadUpload
    {
        public int InputSize { get; set; }
    }

    public enum GridPagerMode { NextPrev, NumericPages, NextPrevAndNumeric, NextPrevNumericAndAdvanced }

    public partial class GridPagerStyle
    {
        public GridPagerMode Mode { get; set; }
    }

    public partial class RadGrid
    {
        public GridPagerStyle PagerStyle { get { return MasterTableView.PagerStyle; } }

        /// <summary>The selected items' indexes on the current page.</summary>
        public GridIndexCollection SelectedIndexes
        {
            get { return new GridIndexCollection(Items.Cast<GridItem>().Where(i => i.Selected).Select(i => i.ItemIndex.ToString())); }
        }
    }

    public partial class GridTableView
    {
        /// <summary>The column of that UniqueName, or null.</summary>
        public GridColumn GetColumnSafe(string uniqueName)
        {
            return RenderColumns.FirstOrDefault(c => c.UniqueName == uniqueName);
        }
    }

    public partial class GridItem
    {
        /// <summary>Runs the grid's command as if this item raised it.</summary>
        public void FireCommandEvent(string commandName, object commandArgument)
        {
            var grid = OwnerTableView.OwnerGrid;
            grid.HandleCommand(new GridCommandEventArgs(this, grid, new CommandEventArgs(commandName, commandArgument)));
        }
    }

    /// <summary>A column whose cells show the data item itself (a grid bound to a list of strings).</summary>
    public partial class GridItemColumn : GridColumn
    {
        internal override void BindCell(TableCell cell, GridItem item, object dataItem)
        {
            cell.Text = System.Web.HttpUtility.HtmlEncode(Convert.ToString(dataItem));
        }
    }

    /// <summary>
    /// Grouping, as far as the views use it: each group-by expression of the markup gives the rows a group splitter
    /// cell after the structural ones (the rows are not split into groups).
    /// </summary>
    public partial class GridTableView
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (GroupByExpressions.Count > 0)
                _structure = new GridColumn[] { new GridExpandColumn(), new GridRowIndicatorColumn() }
                    .Concat(GroupByExpressions.Select(g => (GridColumn)new GridGroupSplitterColumn())).ToArray();
        }
    }

    public partial class GridGroupSplitterColumn : GridColumn
    {
        public GridGroupSplitterColumn() { IsStructure = true; UniqueName = "column"; Visible = false; }
    }

    public partial class RadComboBoxItem
    {
        /// <summary>An item of a combo with an item template holds the template's controls as soon as it is in the combo.</summary>
        public override ControlCollection Controls
        {
            get
            {
                var combo = ComboBoxParent;
                if (combo == null) return base.Controls;
                EnsureChildControls();
                var controls = base.Controls;
                if (combo.ItemTemplate != null && ChildControlsCreated && !_templateIdsSet)
                {
                    // The template's controls without an id get one from the item's place, so that
                    // they post back under the same names on every request.
                    _templateIdsSet = true;
                    int index = combo.Items.IndexOf(this), n = 0;
                    foreach (Control control in controls)
                        if (string.IsNullOrEmpty(control.ID)) control.ID = "i" + index + "_" + n++;
                }
                return controls;
            }
        }

        private bool _templateIdsSet;
    }
}
