// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Layout containers. Tab strip postback: __EVENTTARGET = tab strip UniqueID, __EVENTARGUMENT = tab index;
// selects the tab (and the page view of the MultiPageID multipage with the same index or the tab's
// PageViewID) and raises TabClick; a tab's Text is markup. A multipage renders only its selected page view.
// Splitters, panes, bars and sliding zones render as plain <div> containers. Docks: each dock renders
// <select name="<dock UniqueID>$zone"> (the zones' ClientIDs) and <input name="<dock UniqueID>$index">, so
// the posted zone and position are what RadDockLayout.GetRegisteredDocksState reports.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadTab : ControlItem
    {
        public RadTab() { }
        public RadTab(string text) { Text = text; }
        public RadTab(string text, string value) { Text = text; Value = value; }
        public bool Selected { get; set; }
        public string PageViewID { get; set; }

        internal override object[] SaveItem() { return new object[] { base.SaveItem(), Selected, PageViewID }; }

        internal override void LoadItem(object[] s)
        {
            base.LoadItem((object[])s[0]);
            Selected = (bool)s[1]; PageViewID = (string)s[2];
        }
    }

    public partial class RadTabCollection : ControlItemCollection<RadTab>
    {
        internal RadTabCollection(Control owner) : base(owner) { }
    }

    public partial class RadTabStripEventArgs : EventArgs
    {
        public RadTabStripEventArgs(RadTab tab) { Tab = tab; }
        public RadTab Tab { get; private set; }
    }

    public delegate void RadTabStripEventHandler(object sender, RadTabStripEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadTabStrip : RadWebControl, IPostBackEventHandler, INamingContainer
    {
        private RadTabCollection _tabs;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTabCollection Tabs { get { return _tabs ?? (_tabs = new RadTabCollection(this)); } }

        public string MultiPageID { get; set; }
        public event RadTabStripEventHandler TabClick;

        public int SelectedIndex
        {
            get { return Tabs.IndexOf(Tabs.FirstOrDefault(t => t.Selected)); }
            set { for (int i = 0; i < Tabs.Count; i++) Tabs[i].Selected = i == value; }
        }

        protected override object SaveViewState() { return new Pair(base.SaveViewState(), Tabs.Save()); }

        protected override void LoadViewState(object state)
        {
            var p = state as Pair;
            if (p == null) { base.LoadViewState(state); return; }
            base.LoadViewState(p.First);
            Tabs.Load(p.Second, () => new RadTab());
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int i;
            if (!int.TryParse(eventArgument, out i) || i < 0 || i >= Tabs.Count) return;
            SelectedIndex = i;
            var multiPage = string.IsNullOrEmpty(MultiPageID) ? null : NamingContainer.FindControl(MultiPageID) as RadMultiPage;
            if (multiPage != null)
            {
                var view = string.IsNullOrEmpty(Tabs[i].PageViewID) ? null : multiPage.FindControl(Tabs[i].PageViewID) as RadPageView;
                multiPage.SelectedIndex = view != null ? multiPage.PageViews.IndexOf(view) : i;
            }
            TabClick?.Invoke(this, new RadTabStripEventArgs(Tabs[i]));
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                var tab = Tabs[i];
                if (!tab.Visible) continue;
                tab.RenderAttributes(w);
                if (tab.Selected) w.AddAttribute("aria-selected", "true");
                // Every visible tab links to a postback in this stub, so each click reaches the
                // server. Telerik's tab strip switches tabs in the browser and posts back only
                // when AutoPostBack is set.
                w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref(i.ToString()));
                w.RenderBeginTag(HtmlTextWriterTag.A);
                ControlItem.RenderImage(w, this, tab.ImageUrl);
                if (tab.Selected) w.RenderBeginTag(HtmlTextWriterTag.Strong);
                w.Write(tab.Text);
                if (tab.Selected) w.RenderEndTag();
                w.RenderEndTag();
                w.Write(" | ");
            }
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadPageView : Panel { }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadMultiPage : WebControl
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }

        /// <summary>
        /// The list is built anew from Controls on each call, so adding to or removing from it
        /// changes nothing in the multipage. Telerik's PageViews collection adds and removes the
        /// views themselves.
        /// </summary>
        public IList<RadPageView> PageViews { get { return Controls.OfType<RadPageView>().ToList(); } }

        public int SelectedIndex
        {
            get { return (int)(ViewState["SelectedIndex"] ?? 0); }
            set { ViewState["SelectedIndex"] = value; }
        }

        internal RadPageView SelectedPageView
        {
            get { var views = PageViews; return SelectedIndex >= 0 && SelectedIndex < views.Count ? views[SelectedIndex] : null; }
        }


        /// <summary>
        /// Unselected page views are left out of the markup entirely in this stub. Telerik's
        /// multipage renders every view and hides the unselected ones, so the browser can switch
        /// between them.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            var selected = SelectedPageView;
            foreach (Control c in Controls)
                if (!(c is RadPageView) || c == selected) c.RenderControl(writer);
        }
    }

    /// <summary>A plain container: splitters, panes, split bars and sliding zones only arrange their content.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadLayoutContainer : Panel
    {
    }

    public partial class RadSplitter : RadLayoutContainer { }
    public partial class RadPane : RadLayoutContainer { }
    public partial class RadSplitBar : RadLayoutContainer { }
    public partial class RadSlidingZone : RadLayoutContainer { }

    public partial class RadSlidingPane : RadLayoutContainer
    {
        public string Title { get; set; }
        public bool EnableDock { get; set; } = true;
        /// <summary>
        /// The content is always rendered under the title here, and EnableDock is never read.
        /// Telerik's sliding pane stays collapsed in its sliding zone until it is slid out, and it
        /// can be docked open.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(Title)) { writer.RenderBeginTag(HtmlTextWriterTag.H4); writer.WriteEncodedText(Title); writer.RenderEndTag(); }
            base.RenderContents(writer);
        }
    }

    public enum DockMode { Default, Floating, Docked }

    public partial class DockState
    {
        public string UniqueName { get; set; }
        public string DockZoneID { get; set; }
        public int Index { get; set; }
    }

    public partial class RadDockZone : Panel
    {
        public string UniqueName { get; set; }
        internal IList<RadDock> Docks { get { return Controls.OfType<RadDock>().ToList(); } }
    }

    public partial class RadDock : Panel, IPostBackDataHandler
    {
        private string _zoneId;
        private int? _index;

        public string Title { get; set; }
        public string UniqueName { get; set; }
        public DockMode DockMode { get; set; }
        /// <summary>
        /// DefaultCommands and DockMode are only stored here, so no command buttons or floating
        /// behaviour appear. Telerik's dock draws these commands in its title bar.
        /// </summary>
        public Dock.DefaultCommands DefaultCommands { get; set; } = Dock.DefaultCommands.All;

        internal RadDockZone DockZone { get { return Parent as RadDockZone; } }
        public string DockZoneID { get { return _zoneId ?? (DockZone == null ? "" : DockZone.ClientID); } }
        public int Index { get { return _index ?? (DockZone == null ? 0 : DockZone.Docks.IndexOf(this)); } }

        internal RadDockLayout Layout
        {
            get { for (var c = Parent; c != null; c = c.Parent) if (c is RadDockLayout) return (RadDockLayout)c; return null; }
        }

        internal DockState GetState() { return new DockState { UniqueName = UniqueName, DockZoneID = DockZoneID, Index = Index }; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            int index;
            if (values[UniqueID + "$zone"] != null) _zoneId = values[UniqueID + "$zone"];
            if (int.TryParse(values[UniqueID + "$index"], out index)) _index = index;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.RenderBeginTag(HtmlTextWriterTag.H4);
            w.Write(Title);
            w.RenderEndTag();
            var layout = Layout;
            if (layout != null)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$zone");
                w.RenderBeginTag(HtmlTextWriterTag.Select);
                foreach (var zone in layout.RegisteredZones)
                {
                    w.AddAttribute(HtmlTextWriterAttribute.Value, zone.ClientID);
                    if (zone.ClientID == DockZoneID) w.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                    w.RenderBeginTag(HtmlTextWriterTag.Option);
                    w.WriteEncodedText(zone.UniqueName ?? zone.ID);
                    w.RenderEndTag();
                }
                w.RenderEndTag();
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$index");
                w.AddAttribute(HtmlTextWriterAttribute.Value, Index.ToString());
                w.AddAttribute(HtmlTextWriterAttribute.Size, "2");
                w.RenderBeginTag(HtmlTextWriterTag.Input);
                w.RenderEndTag();
            }
            base.RenderContents(w);
        }
    }

    public partial class RadDockLayout : Control
    {

        public IList<RadDockZone> RegisteredZones { get { return Find<RadDockZone>(this).ToList(); } }

        internal IList<RadDock> RegisteredDocks { get { return Find<RadDock>(this).ToList(); } }

        public List<DockState> GetRegisteredDocksState() { return RegisteredDocks.Select(d => d.GetState()).ToList(); }

        private static IEnumerable<T> Find<T>(Control c) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (var d in Find<T>(child)) yield return d;
            }
        }
    }
}

namespace Telerik.Web.UI.Dock
{
    [Flags]
    public enum DefaultCommands { None = 0, Close = 1, ExpandCollapse = 2, PinUnpin = 4, All = 7 }
}
