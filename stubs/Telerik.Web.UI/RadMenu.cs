// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Postback: __EVENTTARGET = menu UniqueID, __EVENTARGUMENT = index of the item in Items; raises ItemClick
// with e.Item. Items render as <a href="javascript:__doPostBack('uid','index')">. A context menu renders the
// same links (there is no right-click menu without client script).
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public partial class RadMenuItem : ControlItem
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) { Text = text; }
        public RadMenuItem(string text, string navigateUrl) { Text = text; NavigateUrl = navigateUrl; }
        public string NavigateUrl { get; set; }
        public string DisabledImageUrl { get; set; }
        public bool PostBack { get; set; } = true;
        public bool IsSeparator { get; set; }
    }

    public partial class RadMenuItemCollection : ControlItemCollection<RadMenuItem>
    {
        internal RadMenuItemCollection(Control owner) : base(owner) { }
    }

    public partial class RadMenuEventArgs : EventArgs
    {
        public RadMenuEventArgs(RadMenuItem item) { Item = item; }
        public RadMenuItem Item { get; private set; }
    }

    public delegate void RadMenuEventHandler(object sender, RadMenuEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadMenu : RadWebControl, IPostBackEventHandler, INamingContainer
    {
        private RadMenuItemCollection _items;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadMenuItemCollection Items { get { return _items ?? (_items = new RadMenuItemCollection(this)); } }

        public event RadMenuEventHandler ItemClick;


        protected override object SaveViewState() { return new Pair(base.SaveViewState(), Items.Save()); }

        protected override void LoadViewState(object state)
        {
            var p = state as Pair;
            if (p == null) { base.LoadViewState(state); return; }
            base.LoadViewState(p.First);
            Items.Load(p.Second, () => new RadMenuItem());
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int i;
            if (int.TryParse(eventArgument, out i) && i >= 0 && i < Items.Count) ItemClick?.Invoke(this, new RadMenuEventArgs(Items[i]));
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                // Separator items are skipped entirely here, while Telerik's menu draws them as a
                // dividing line between items.
                if (!item.Visible || item.IsSeparator) continue;
                item.RenderAttributes(w);
                if (item.Enabled)
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Href, !string.IsNullOrEmpty(item.NavigateUrl) ? ResolveClientUrl(item.NavigateUrl)
                        : item.PostBack ? PostBackHref(i.ToString()) : "#");
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                }
                else w.RenderBeginTag(HtmlTextWriterTag.Span);
                ControlItem.RenderImage(w, this, item.Enabled || string.IsNullOrEmpty(item.DisabledImageUrl) ? item.ImageUrl : item.DisabledImageUrl);
                w.WriteEncodedText(item.Text);
                w.RenderEndTag();
                w.Write(" ");
            }
        }
    }

    public partial class RadContextMenu : RadMenu { }
}
