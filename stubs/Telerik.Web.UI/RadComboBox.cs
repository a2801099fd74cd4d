// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Postback: the combo renders <select name="UniqueID"> whose option values are the items' Value (Text when
// Value is empty); with AllowCustomText an <input type="text" name="UniqueID"> posts the typed text instead.
// With CheckBoxes, each item is <input type="checkbox" name="UniqueID$checked" value="itemIndex">.
// A combo with an ItemTemplate renders the templates and a hidden field name="UniqueID" holding the value.
// A changed selection raises SelectedIndexChanged (AutoPostBack posts with __EVENTTARGET = UniqueID);
// a changed check raises ItemChecked. Items and the selection are kept in view state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadComboBoxItem : ControlItem
    {
        public RadComboBoxItem() { }
        public RadComboBoxItem(string text) { Text = text; }
        public RadComboBoxItem(string text, string value) { Text = text; Value = value; }

        public bool Selected { get; set; }
        public bool Checked { get; set; }
        public object DataItem { get; set; }
        public RadComboBox ComboBoxParent { get { return Parent as RadComboBox; } }

        internal string PostValue { get { return string.IsNullOrEmpty(Value) ? Text : Value; } }

        protected override void CreateChildControls()
        {
            var combo = ComboBoxParent;
            if (combo != null && combo.ItemTemplate != null) combo.ItemTemplate.InstantiateIn(this);
        }

        protected override Control FindControl(string id, int pathOffset)
        {
            EnsureChildControls();
            return base.FindControl(id, pathOffset);
        }

        internal override object[] SaveItem() { return new object[] { base.SaveItem(), Selected, Checked }; }

        internal override void LoadItem(object[] s)
        {
            base.LoadItem((object[])s[0]);
            Selected = (bool)s[1]; Checked = (bool)s[2];
        }
    }

    public partial class RadComboBoxItemCollection : ControlItemCollection<RadComboBoxItem>
    {
        internal RadComboBoxItemCollection(Control owner) : base(owner) { }
        public int FindItemIndexByValue(string value) { return IndexOf(FindItemByValue(value)); }
        public int FindItemIndexByText(string text) { return IndexOf(FindItemByText(text)); }
    }

    public partial class RadComboBoxLocalization
    {
        public string AllItemsCheckedString { get; set; }
    }

    public partial class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
        public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue)
        {
            Text = text; OldText = oldText; Value = value; OldValue = oldValue;
        }
        public string Text { get; private set; }
        public string OldText { get; private set; }
        public string Value { get; private set; }
        public string OldValue { get; private set; }
    }

    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);

    public partial class RadComboBoxItemEventArgs : EventArgs
    {
        public RadComboBoxItemEventArgs(RadComboBoxItem item) { Item = item; }
        public RadComboBoxItem Item { get; private set; }
    }

    public delegate void RadComboBoxItemEventHandler(object sender, RadComboBoxItemEventArgs e);

    public partial class RadComboBoxItemsRequestedEventArgs : EventArgs
    {
        public string Text { get; set; }
    }

    public delegate void RadComboBoxItemsRequestedEventHandler(object sender, RadComboBoxItemsRequestedEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadComboBox : RadWebControl, IPostBackDataHandler, INamingContainer
    {
        private RadComboBoxItemCollection _items;
        private string _customText;
        private readonly List<RadComboBoxItem> _changedChecks = new List<RadComboBoxItem>();
        private string[] _old;
        private bool _selectionChanged;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadComboBoxItemCollection Items { get { return _items ?? (_items = new RadComboBoxItemCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadComboBoxItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadComboBoxLocalization Localization { get; } = new RadComboBoxLocalization();

        public object DataSource { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }
        public bool AutoPostBack { get; set; }
        public bool CheckBoxes { get; set; }
        public bool AllowCustomText { get; set; }
        public bool EnableLoadOnDemand { get; set; }
        public string EmptyMessage { get; set; }
        /// <summary>
        /// ZIndex is only stored here; the stub renders no drop-down layer to apply it to, unlike
        /// Telerik, which uses it as the z-index of the combo's drop-down.
        /// </summary>
        public int ZIndex { get; set; }

        public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;
        public event RadComboBoxItemEventHandler ItemChecked;
        public event RadComboBoxItemsRequestedEventHandler ItemsRequested;

        public RadComboBoxItem SelectedItem { get { return Items.FirstOrDefault(i => i.Selected); } }

        public int SelectedIndex
        {
            get { return Items.IndexOf(SelectedItem); }
            set
            {
                for (int i = 0; i < Items.Count; i++) Items[i].Selected = i == value;
                _customText = null;
            }
        }

        public string SelectedValue
        {
            get { var s = SelectedItem; return s == null ? "" : s.Value; }
            set { int i = Items.FindItemIndexByValue(value); if (i >= 0) SelectedIndex = i; }
        }

        public string Text
        {
            get { var s = SelectedItem; return _customText ?? (s == null ? "" : s.Text); }
            set
            {
                int i = Items.FindItemIndexByText(value);
                if (i >= 0) SelectedIndex = i; else { SelectedIndex = -1; _customText = value; }
            }
        }

        public IList<RadComboBoxItem> CheckedItems { get { return Items.Where(i => i.Checked).ToList(); } }

        public RadComboBoxItem FindItemByText(string text) { return Items.FindItemByText(text); }
        public RadComboBoxItem FindItemByValue(string value) { return Items.FindItemByValue(value); }
        public int FindItemIndexByValue(string value) { return Items.FindItemIndexByValue(value); }
        public int FindItemIndexByText(string text) { return Items.FindItemIndexByText(text); }
        public void ClearSelection() { SelectedIndex = -1; }
        public void ClearCheckedItems() { foreach (var i in Items) i.Checked = false; }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            var data = DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource as IEnumerable;
            if (data == null) return;
            Items.Clear();
            foreach (object o in data)
            {
                string text = string.IsNullOrEmpty(DataTextField) ? Convert.ToString(o) : Convert.ToString(DataBinder.Eval(o, DataTextField));
                string value = string.IsNullOrEmpty(DataValueField) ? text : Convert.ToString(DataBinder.Eval(o, DataValueField));
                Items.Add(new RadComboBoxItem(text, value) { DataItem = o });
            }
        }

        /// <summary>
        /// Here ItemsRequested is raised while the page prerenders, once and only when the list is
        /// still empty, with the combo's current text. Telerik raises it when the client asks for
        /// items on demand, for example as the user types or opens the drop-down.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (EnableLoadOnDemand && Items.Count == 0 && ItemsRequested != null)
                ItemsRequested(this, new RadComboBoxItemsRequestedEventArgs { Text = Text });
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        protected override object SaveViewState() { return new Triplet(base.SaveViewState(), Items.Save(), _customText); }

        protected override void LoadViewState(object state)
        {
            var t = state as Triplet;
            if (t == null) { base.LoadViewState(state); return; }
            base.LoadViewState(t.First);
            Items.Load(t.Second, () => new RadComboBoxItem());
            _customText = (string)t.Third;
        }

        /// <summary>
        /// The posted state is read from the plain form fields that RenderContents writes: the
        /// select or text input named UniqueID, the "$cb" marker and the "$checked" box values.
        /// Telerik reads the combo's state from its own client-state field instead.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            if (!Enabled) return false;
            // With nothing selected, a plain select shows (and posts) its first item: that is not a change.
            int shown = SelectedIndex >= 0 || _customText != null || AllowCustomText || !string.IsNullOrEmpty(EmptyMessage) || Items.Count == 0 ? SelectedIndex : 0;
            _old = shown == SelectedIndex ? new[] { Text, SelectedValue } : new[] { Items[shown].Text, Items[shown].Value };
            bool changed = false;
            string posted = values[postDataKey];
            // A template's hidden field is where the client writes the value chosen in the template (a tree's node): a value
            // other than the one rendered is a change, whether or not an item has it.
            bool templateChange = ItemTemplate != null && posted != null && posted != (SelectedItem == null ? "" : SelectedItem.PostValue);
            if (posted != null)
            {
                int index = -1;
                for (int i = 0; i < Items.Count && index < 0; i++)
                    if ((AllowCustomText ? Items[i].Text : Items[i].PostValue) == posted) index = i;
                if (index >= 0) { if (index != SelectedIndex || _customText != null) { changed = index != shown || _customText != null; SelectedIndex = index; } }
                else if (AllowCustomText && posted != Text) { SelectedIndex = -1; _customText = posted; changed = true; }
            }
            if (values[postDataKey + "$cb"] != null)
            {
                var checkedIndexes = (values[postDataKey + "$checked"] ?? "").Split(',');
                for (int i = 0; i < Items.Count; i++)
                {
                    bool c = checkedIndexes.Contains(i.ToString());
                    if (c != Items[i].Checked) { Items[i].Checked = c; _changedChecks.Add(Items[i]); }
                }
            }
            _selectionChanged = changed || templateChange;
            return _selectionChanged || _changedChecks.Count > 0;
        }

        public void RaisePostDataChangedEvent()
        {
            foreach (var item in _changedChecks) ItemChecked?.Invoke(this, new RadComboBoxItemEventArgs(item));
            if (_selectionChanged)
                SelectedIndexChanged?.Invoke(this, new RadComboBoxSelectedIndexChangedEventArgs(Text, _old[0], SelectedValue, _old[1]));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!string.IsNullOrEmpty(SelectedValue)) writer.AddAttribute("data-value", SelectedValue);
        }

        /// <summary>
        /// The markup is plain HTML: a hidden input before the rendered templates, a list of
        /// labelled checkboxes, a text input tied to a datalist, or a select element. Telerik
        /// renders its own styled input and drop-down list, driven by client script. Pages that
        /// depend on Telerik's markup or client API will not find it here.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            string autoPostBack = AutoPostBack && Page != null ? Page.ClientScript.GetPostBackEventReference(this, "") : null;
            if (ItemTemplate != null)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
                w.AddAttribute(HtmlTextWriterAttribute.Value, SelectedItem == null ? "" : SelectedItem.PostValue);
                w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
                foreach (var item in Items)
                {
                    if (!item.Visible) continue;
                    w.WriteEncodedText(item.Text);
                    item.RenderControl(w);
                }
                return;
            }
            if (CheckBoxes)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$cb");
                w.AddAttribute(HtmlTextWriterAttribute.Value, "1");
                w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
                for (int i = 0; i < Items.Count; i++)
                {
                    var item = Items[i];
                    if (!item.Visible) continue;
                    w.RenderBeginTag(HtmlTextWriterTag.Label);
                    w.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
                    w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$checked");
                    w.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString());
                    if (item.Checked) w.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
                    if (!Enabled || !item.Enabled) w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                    if (autoPostBack != null) w.AddAttribute(HtmlTextWriterAttribute.Onclick, autoPostBack);
                    item.RenderAttributes(w);
                    w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
                    w.WriteEncodedText(item.Text);
                    w.RenderEndTag();
                }
                return;
            }
            string listId = ClientID + "_list";
            if (AllowCustomText)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                w.AddAttribute(HtmlTextWriterAttribute.Value, Text);
                w.AddAttribute("list", listId);
                if (!string.IsNullOrEmpty(EmptyMessage)) w.AddAttribute("placeholder", EmptyMessage);
            }
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (!Enabled) w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (autoPostBack != null) w.AddAttribute(HtmlTextWriterAttribute.Onchange, autoPostBack);
            w.RenderBeginTag(AllowCustomText ? HtmlTextWriterTag.Input : HtmlTextWriterTag.Select);
            if (AllowCustomText) { w.RenderEndTag(); w.AddAttribute(HtmlTextWriterAttribute.Id, listId); w.RenderBeginTag("datalist"); }
            else if (SelectedItem == null && !string.IsNullOrEmpty(EmptyMessage)) new RadComboBoxItem(EmptyMessage, "").WriteOption(w, "", true);
            foreach (var item in Items)
            {
                if (!item.Visible) continue;
                item.WriteOption(w, AllowCustomText ? item.Text : item.PostValue, item.Selected && !AllowCustomText);
            }
            w.RenderEndTag();
        }
    }
}
