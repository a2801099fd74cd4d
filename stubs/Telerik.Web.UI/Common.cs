// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Shared pieces: the base of every item (tree node, combo/toolbar/list/menu item, tab), the skinnable
// control base, and the helpers the controls use to keep their items in view state and to post back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using AttributeCollection = System.Web.UI.AttributeCollection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>Base of all items. Items are web controls so that item templates can live inside them.</summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public abstract partial class ControlItem : WebControl
    {
        private string _text = "", _value = "";
        private bool _visible = true;

        /// <summary>The item's own visibility (a hidden owner does not hide it for later requests).</summary>
        public override bool Visible { get { return _visible; } set { _visible = value; } }

        public virtual string Text { get { return _text; } set { _text = value ?? ""; } }
        public virtual string Value { get { return _value; } set { _value = value ?? ""; } }
        public string ImageUrl { get; set; }

        /// <summary>Saves what the owner control must restore on postback (items added in code).</summary>
        internal virtual object[] SaveItem()
        {
            var keys = new List<string>();
            foreach (string k in Attributes.Keys) { keys.Add(k); keys.Add(Attributes[k]); }
            return new object[] { Text, Value, Enabled, ToolTip, ImageUrl, Visible, keys.ToArray(), CssClass };
        }

        internal virtual void LoadItem(object[] s)
        {
            Text = (string)s[0]; Value = (string)s[1]; Enabled = (bool)s[2]; ToolTip = (string)s[3];
            ImageUrl = (string)s[4]; Visible = (bool)s[5]; CssClass = (string)s[7];
            Attributes.Clear();
            var keys = (string[])s[6];
            for (int i = 0; i < keys.Length; i += 2) Attributes[keys[i]] = keys[i + 1];
        }

        internal void RenderAttributes(HtmlTextWriter w)
        {
            foreach (string k in Attributes.Keys) w.AddAttribute(k, Attributes[k]);
            if (!string.IsNullOrEmpty(ToolTip)) w.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
            if (!string.IsNullOrEmpty(CssClass)) w.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
        }

        /// <summary>Writes the item as an option of a select, on one line.</summary>
        internal void WriteOption(HtmlTextWriter w, string value, bool selected)
        {
            w.WriteBeginTag("option");
            w.WriteAttribute("value", value, true);
            if (selected) w.WriteAttribute("selected", "selected");
            if (!Enabled) w.WriteAttribute("disabled", "disabled");
            foreach (string k in Attributes.Keys) w.WriteAttribute(k, Attributes[k], true);
            if (!string.IsNullOrEmpty(ToolTip)) w.WriteAttribute("title", ToolTip, true);
            w.Write(HtmlTextWriter.TagRightChar);
            w.WriteEncodedText(Text);
            w.WriteEndTag("option");
        }

        internal static void RenderImage(HtmlTextWriter w, Control owner, string url)
        {
            if (string.IsNullOrEmpty(url)) return;
            w.AddAttribute(HtmlTextWriterAttribute.Src, owner.ResolveClientUrl(url));
            w.AddAttribute(HtmlTextWriterAttribute.Alt, "");
            w.RenderBeginTag(HtmlTextWriterTag.Img);
            w.RenderEndTag();
        }
    }

    /// <summary>A list of items that a control owns; items that are controls are kept in the owner's Controls.</summary>
    public partial class ControlItemCollection<T> : IList<T>, IList where T : ControlItem
    {
        private readonly List<T> _list = new List<T>();
        private readonly Control _owner;

        internal ControlItemCollection(Control owner) { _owner = owner; }

        protected virtual void OnAdded(T item) { if (_owner != null) _owner.Controls.Add(item); }
        protected virtual void OnRemoved(T item) { if (_owner != null) _owner.Controls.Remove(item); }

        public T this[int index] { get { return _list[index]; } set { OnRemoved(_list[index]); _list[index] = value; OnAdded(value); } }
        public int Count { get { return _list.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(T item) { _list.Add(item); OnAdded(item); }
        public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
        public void Insert(int index, T item) { _list.Insert(index, item); OnAdded(item); }
        public bool Remove(T item) { bool r = _list.Remove(item); if (r) OnRemoved(item); return r; }
        public void RemoveAt(int index) { Remove(_list[index]); }
        public void Clear() { foreach (var i in _list.ToArray()) Remove(i); }
        public bool Contains(T item) { return _list.Contains(item); }
        public int IndexOf(T item) { return _list.IndexOf(item); }
        public void CopyTo(T[] array, int index) { _list.CopyTo(array, index); }
        public IEnumerator<T> GetEnumerator() { return _list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

        public T FindItemByText(string text) { return _list.Find(i => i.Text == text); }
        public T FindItemByValue(string value) { return _list.Find(i => i.Value == value); }
        public T FindItemByAttribute(string name, string value) { return _list.Find(i => i.Attributes[name] == value); }

        object IList.this[int index] { get { return this[index]; } set { this[index] = (T)value; } }
        bool IList.IsFixedSize { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        int IList.Add(object value) { Add((T)value); return Count - 1; }
        bool IList.Contains(object value) { return Contains(value as T); }
        int IList.IndexOf(object value) { return IndexOf(value as T); }
        void IList.Insert(int index, object value) { Insert(index, (T)value); }
        void IList.Remove(object value) { Remove((T)value); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)_list).CopyTo(array, index); }

        /// <summary>Saves the items; on load, items that already exist (declared in markup) are updated in place.</summary>
        internal object Save()
        {
            var all = new object[_list.Count];
            for (int i = 0; i < all.Length; i++) all[i] = _list[i].SaveItem();
            return all;
        }

        internal void Load(object state, Func<T> create)
        {
            var all = state as object[];
            if (all == null) return;
            if (all.Length != _list.Count)
            {
                Clear();
                for (int i = 0; i < all.Length; i++) Add(create());
            }
            for (int i = 0; i < all.Length; i++) _list[i].LoadItem((object[])all[i]);
        }
    }

    /// <summary>A list of child controls declared in a collection property; each one is also added to the owner.</summary>
    public partial class ControlList<T> : System.Collections.ObjectModel.Collection<T> where T : Control
    {
        private readonly Control _owner;
        internal ControlList(Control owner) { _owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _owner.Controls.Add(item); }
        protected override void RemoveItem(int index) { _owner.Controls.Remove(this[index]); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var c in this) _owner.Controls.Remove(c); base.ClearItems(); }
    }

    /// <summary>Base of the skinnable controls: skin settings are accepted and ignored.</summary>
    public abstract partial class RadWebControl : WebControl
    {
        protected RadWebControl() : base(HtmlTextWriterTag.Div) { }
        public virtual string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; } = true;
        public bool EnableEmbeddedBaseStylesheet { get; set; } = true;
        public bool EnableAjaxSkinRendering { get; set; }
        public string OnClientLoad { get; set; }

        /// <summary>The javascript: link that posts back to this control with the argument.</summary>
        internal string PostBackHref(string argument)
        {
            return Page != null ? Page.ClientScript.GetPostBackClientHyperlink(this, argument) : "#";
        }
    }
}
