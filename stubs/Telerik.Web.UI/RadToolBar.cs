// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Postback: __EVENTTARGET = toolbar UniqueID, __EVENTARGUMENT = index of the clicked item in Items;
// raises ButtonClick with e.Item. Each button renders as <a href="javascript:__doPostBack('uid','index')">.
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadToolBarItem : ControlItem
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadToolBarItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }


        protected override void CreateChildControls()
        {
            if (ItemTemplate != null) ItemTemplate.InstantiateIn(this);
        }
    }

    public partial class RadToolBarButton : RadToolBarItem
    {
        public RadToolBarButton() { }
        public RadToolBarButton(string text) { Text = text; }

        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public bool PostBack { get; set; } = true;
        public bool IsSeparator { get; set; }

        internal override object[] SaveItem()
        {
            return new object[] { base.SaveItem(), CommandName, CommandArgument, PostBack, IsSeparator };
        }

        internal override void LoadItem(object[] s)
        {
            base.LoadItem((object[])s[0]);
            CommandName = (string)s[1]; CommandArgument = (string)s[2]; PostBack = (bool)s[3];
            IsSeparator = (bool)s[4];
        }
    }

    public partial class RadToolBarItemCollection : ControlItemCollection<RadToolBarItem>
    {
        internal RadToolBarItemCollection(Control owner) : base(owner) { }
    }

    public partial class RadToolBarEventArgs : EventArgs
    {
        public RadToolBarEventArgs(RadToolBarItem item) { Item = item; }
        public RadToolBarItem Item { get; private set; }
    }

    public delegate void RadToolBarEventHandler(object sender, RadToolBarEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadToolBar : RadWebControl, IPostBackEventHandler, INamingContainer
    {
        private RadToolBarItemCollection _items;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadToolBarItemCollection Items { get { return _items ?? (_items = new RadToolBarItemCollection(this)); } }

        public event RadToolBarEventHandler ButtonClick;

        public RadToolBarItem FindItemByValue(string value) { return Items.FindItemByValue(value); }
        public RadToolBarItem FindItemByText(string text) { return Items.FindItemByText(text); }

        public RadToolBarButton FindButtonByCommandName(string commandName)
        {
            return GetAllItems().OfType<RadToolBarButton>().FirstOrDefault(b => b.CommandName == commandName);
        }

        protected override object SaveViewState() { return new Pair(base.SaveViewState(), Items.Save()); }

        protected override void LoadViewState(object state)
        {
            var p = state as Pair;
            if (p == null) { base.LoadViewState(state); return; }
            base.LoadViewState(p.First);
            Items.Load(p.Second, () => new RadToolBarButton());
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (!int.TryParse(eventArgument, out index) || index < 0 || index >= Items.Count) return;
            ButtonClick?.Invoke(this, new RadToolBarEventArgs(Items[index]));
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                if (!item.Visible) continue;
                var button = item as RadToolBarButton;
                if (item.ItemTemplate != null) { item.RenderControl(w); continue; }
                // Telerik renders a separator as its own element; here it is only the text " | ".
                if (button != null && button.IsSeparator) { w.Write(" | "); continue; }
                item.RenderAttributes(w);
                if (button != null)
                {
                    if (!string.IsNullOrEmpty(button.CommandName)) w.AddAttribute("data-command", button.CommandName);
                    if (!string.IsNullOrEmpty(button.CommandArgument)) w.AddAttribute("data-argument", button.CommandArgument);
                }
                if (!string.IsNullOrEmpty(item.Value)) w.AddAttribute("data-value", item.Value);
                bool enabled = item.Enabled && Enabled;
                if (enabled)
                {
                    string href = button == null || button.PostBack ? PostBackHref(i.ToString()) : "#";
                    w.AddAttribute(HtmlTextWriterAttribute.Href, href);
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                }
                else
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                    w.RenderBeginTag(HtmlTextWriterTag.Span);
                }
                ControlItem.RenderImage(w, this, item.ImageUrl);
                w.WriteEncodedText(item.Text);
                w.RenderEndTag();
                w.Write(" ");
            }
        }
    }
}
