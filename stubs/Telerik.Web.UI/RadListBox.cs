// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Postback: the list renders <select name="UniqueID" size="..."> (multiple when SelectionMode is Multiple)
// whose option values are the item indexes; a changed selection raises SelectedIndexChanged (AutoPostBack
// posts with __EVENTTARGET = UniqueID). With AllowTransfer, the links post __EVENTTARGET = UniqueID and
// __EVENTARGUMENT = Transfer | TransferAll | TransferBack | TransferAllBack, which move the selected (or all)
// items to or from the list named by TransferToID and raise Transferred. Items are kept in view state. Items that the
// page's script puts in the list post as UniqueID$items, a JSON array of {text, value}; they replace the list's items
// before the posted selection is read.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadListBoxItem : ControlItem
    {
        public RadListBoxItem() { }
        public RadListBoxItem(string text) { Text = text; }
        public RadListBoxItem(string text, string value) { Text = text; Value = value; }
        public bool Selected { get; set; }

        internal override object[] SaveItem() { return new object[] { base.SaveItem(), Selected }; }

        internal override void LoadItem(object[] s)
        {
            base.LoadItem((object[])s[0]);
            Selected = (bool)s[1];
        }
    }

    public partial class RadListBoxItemCollection : ControlItemCollection<RadListBoxItem>
    {
        internal RadListBoxItemCollection(Control owner) : base(owner) { }
    }

    public enum ListBoxSelectionMode { Single, Multiple }

    public partial class RadListBoxTransferredEventArgs : EventArgs
    {
        public RadListBoxTransferredEventArgs(IList<ControlItem> items, RadListBox source, RadListBox destination)
        {
            Items = items; SourceListBox = source; DestinationListBox = destination;
        }
        public IList<ControlItem> Items { get; private set; }
        public RadListBox SourceListBox { get; private set; }
        public RadListBox DestinationListBox { get; private set; }
    }

    public delegate void RadListBoxTransferredEventHandler(object sender, RadListBoxTransferredEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadListBox : RadWebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer
    {
        private RadListBoxItemCollection _items;
        private bool _selectionChanged;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadListBoxItemCollection Items { get { return _items ?? (_items = new RadListBoxItemCollection(this)); } }

        public bool AllowTransfer { get; set; }
        public string TransferToID { get; set; }
        public bool AutoPostBack { get; set; }
        public ListBoxSelectionMode SelectionMode { get; set; }

        public event EventHandler SelectedIndexChanged;
        public event RadListBoxTransferredEventHandler Transferred;

        public RadListBoxItem SelectedItem { get { return Items.FirstOrDefault(i => i.Selected); } }
        public int SelectedIndex
        {
            get { return Items.IndexOf(SelectedItem); }
            set { for (int i = 0; i < Items.Count; i++) Items[i].Selected = i == value; }
        }

        public void ClearSelection() { foreach (var i in Items) i.Selected = false; }

        protected override object SaveViewState() { return new Pair(base.SaveViewState(), Items.Save()); }

        protected override void LoadViewState(object state)
        {
            var p = state as Pair;
            if (p == null) { base.LoadViewState(state); return; }
            base.LoadViewState(p.First);
            Items.Load(p.Second, () => new RadListBoxItem());
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            if (!Enabled || values[UniqueID + "$present"] == null) return false;
            var clientItems = values[UniqueID + "$items"];
            if (clientItems != null)
            {
                Items.Clear();
                foreach (var item in new JavaScriptSerializer().Deserialize<List<Dictionary<string, string>>>(clientItems))
                    Items.Add(new RadListBoxItem(item["text"], item["value"]));
            }
            var selected = (values[UniqueID] ?? "").Split(',');
            for (int i = 0; i < Items.Count; i++)
            {
                bool s = selected.Contains(i.ToString());
                if (s != Items[i].Selected) { Items[i].Selected = s; _selectionChanged = true; }
            }
            return _selectionChanged;
        }

        public void RaisePostDataChangedEvent() { SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }

        private RadListBox Destination
        {
            get { return string.IsNullOrEmpty(TransferToID) ? null : NamingContainer.FindControl(TransferToID) as RadListBox; }
        }

        /// <summary>
        /// The real RadListBox moves items in the browser and raises Transferred on the server only
        /// when AutoPostBackOnTransfer is set; this stub moves items only here, on a postback from
        /// its links.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            var destination = Destination;
            if (destination == null || !AllowTransfer) return;
            bool back = eventArgument.EndsWith("Back");
            var from = back ? destination : this;
            var to = back ? this : destination;
            var moved = from.Items.Where(i => eventArgument.StartsWith("TransferAll") || i.Selected).ToList();
            foreach (var item in moved) { from.Items.Remove(item); item.Selected = false; to.Items.Add(item); }
            Transferred?.Invoke(this, new RadListBoxTransferredEventArgs(moved.Cast<ControlItem>().ToList(), from, to));
        }

        /// <summary>
        /// The real RadListBox renders its own list markup managed by client script and a client
        /// state field, not the plain select, hidden input and anchor links written here.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$present");
            w.AddAttribute(HtmlTextWriterAttribute.Value, "1");
            w.RenderBeginTag(HtmlTextWriterTag.Input); w.RenderEndTag();
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Size, Math.Max(Items.Count, 2).ToString());
            if (SelectionMode == ListBoxSelectionMode.Multiple) w.AddAttribute(HtmlTextWriterAttribute.Multiple, "multiple");
            if (!Enabled) w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (AutoPostBack && Page != null) w.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, ""));
            w.RenderBeginTag(HtmlTextWriterTag.Select);
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                if (!item.Visible) continue;
                item.WriteOption(w, i.ToString(), item.Selected);
            }
            w.RenderEndTag();
            if (AllowTransfer && !string.IsNullOrEmpty(TransferToID))
                foreach (var a in new[] { "Transfer", "TransferAll", "TransferBack", "TransferAllBack" })
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref(a));
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                    w.WriteEncodedText(a == "Transfer" ? ">" : a == "TransferAll" ? ">>" : a == "TransferBack" ? "<" : "<<");
                    w.RenderEndTag();
                    w.Write(" ");
                }
        }
    }
}
