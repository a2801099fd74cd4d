// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Calendar postback: __EVENTTARGET = calendar UniqueID, __EVENTARGUMENT = "d:yyyy-MM-dd" selects that day
// (raises SelectionChanged), "m:yyyy-MM" shows that month. Editor: a <textarea name="UniqueID"> whose posted
// text is Content. Button: <input type="submit" name="UniqueID">, raises Click and Command. Drop-down tree:
// its EmbeddedTree is a RadTreeView (same postback convention) shown under the selected text. Chart: a plain
// table of its series points.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI.Calendar;

namespace Telerik.Web.UI
{
    public partial class RadDate
    {
        public RadDate(DateTime date) { Date = date; }
        public DateTime Date { get; private set; }
    }

    public partial class DateTimeCollection : List<RadDate>
    {
        public void Add(DateTime date) { Add(new RadDate(date)); }
    }

    public partial class FastNavigationSettings
    {
        public string DateIsOutOfRangeMessage { get; set; }
    }

    public partial class RadCalendar : RadWebControl, IPostBackEventHandler
    {
        public DateTimeCollection SelectedDates { get; } = new DateTimeCollection();
        public FastNavigationSettings FastNavigationSettings { get; } = new FastNavigationSettings();
        public DateTime RangeMaxDate { get; set; } = new DateTime(2099, 12, 30);
        /// <summary>
        /// ShowRowHeaders and ShowColumnHeaders are stored but change nothing in this stub.
        /// Telerik's calendar uses them to draw its week-number and day-name headers.
        /// </summary>
        public bool ShowRowHeaders { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public string NavigationNextToolTip { get; set; }
        public string NavigationPrevToolTip { get; set; }
        /// <summary>
        /// The fast navigation tooltips are never rendered, because this stub draws only the
        /// one-month previous and next links and no fast navigation buttons.
        /// </summary>
        public string FastNavigationNextToolTip { get; set; }
        public string FastNavigationPrevToolTip { get; set; }
        public event SelectedDatesEventHandler SelectionChanged;

        public DateTime FocusedDate
        {
            get { return (DateTime)(ViewState["FocusedDate"] ?? DateTime.Today); }
            set { ViewState["FocusedDate"] = value; }
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), SelectedDates.Select(d => d.Date.Ticks).ToArray());
        }

        protected override void LoadViewState(object state)
        {
            var p = state as Pair;
            if (p == null) { base.LoadViewState(state); return; }
            base.LoadViewState(p.First);
            SelectedDates.Clear();
            foreach (long t in (long[])p.Second) SelectedDates.Add(new DateTime(t));
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            DateTime date;
            if (eventArgument.StartsWith("m:") && DateTime.TryParseExact(eventArgument.Substring(2), "yyyy-MM", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                FocusedDate = date;
            else if (eventArgument.StartsWith("d:") && DateTime.TryParseExact(eventArgument.Substring(2), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                && date <= RangeMaxDate.Date)
            {
                // Each click here replaces the whole selection with that single day, and clicking
                // an already selected day does not unselect it. Telerik's calendar with
                // multi-select enabled adds days to the selection or toggles them.
                SelectedDates.Clear();
                SelectedDates.Add(date);
                SelectionChanged?.Invoke(this, new SelectedDatesEventArgs(SelectedDates));
            }
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            var first = new DateTime(FocusedDate.Year, FocusedDate.Month, 1);
            RenderLink(w, "m:" + first.AddMonths(-1).ToString("yyyy-MM", CultureInfo.InvariantCulture), "<", NavigationPrevToolTip);
            w.Write(" ");
            w.WriteEncodedText(first.ToString("MMMM yyyy"));
            w.Write(" ");
            RenderLink(w, "m:" + first.AddMonths(1).ToString("yyyy-MM", CultureInfo.InvariantCulture), ">", NavigationNextToolTip);
            w.RenderBeginTag(HtmlTextWriterTag.Table);
            var day = first.AddDays(-(int)first.DayOfWeek);
            for (int week = 0; week < 6; week++)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int d = 0; d < 7; d++, day = day.AddDays(1))
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    bool selectable = day.Month == first.Month && day <= RangeMaxDate.Date;
                    bool selected = SelectedDates.Any(s => s.Date.Date == day);
                    if (selected) w.RenderBeginTag(HtmlTextWriterTag.Strong);
                    if (selectable) RenderLink(w, "d:" + day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), day.Day.ToString(), null);
                    else if (day.Month == first.Month) w.Write(day.Day);
                    if (selected) w.RenderEndTag();
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }

        private void RenderLink(HtmlTextWriter w, string argument, string text, string title)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Href, PostBackHref(argument));
            if (!string.IsNullOrEmpty(title)) w.AddAttribute(HtmlTextWriterAttribute.Title, title);
            w.RenderBeginTag(HtmlTextWriterTag.A);
            w.WriteEncodedText(text);
            w.RenderEndTag();
        }
    }

    public partial class RadEditor : RadWebControl, IPostBackDataHandler
    {
        public string Content
        {
            get { return (string)ViewState["Content"] ?? ""; }
            set { ViewState["Content"] = value; }
        }


        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            string posted = values[postDataKey];
            if (posted == null || !Enabled || posted == Content) return false;
            Content = posted;
            return true;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Rows, "10");
            w.AddAttribute(HtmlTextWriterAttribute.Cols, "60");
            if (!Enabled) w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            w.RenderBeginTag(HtmlTextWriterTag.Textarea);
            w.WriteEncodedText(Content);
            w.RenderEndTag();
        }
    }

    public partial class RadButton : RadWebControl, IPostBackEventHandler
    {
        public string Text { get; set; }
        public event EventHandler Click;

        public void RaisePostBackEvent(string eventArgument) { Click?.Invoke(this, EventArgs.Empty); }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Input; } }

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? "");
            base.AddAttributesToRender(w);
        }
    }

    public partial class RadDropDownTree : RadWebControl, INamingContainer
    {
        private RadTreeView _tree;

        public RadTreeView EmbeddedTree
        {
            get
            {
                if (_tree == null) { _tree = new RadTreeView { ID = "EmbeddedTree" }; Controls.Add(_tree); }
                return _tree;
            }
        }

        public TreeViewWebServiceSettings WebServiceSettings { get { return EmbeddedTree.WebServiceSettings; } }

        public string SelectedText
        {
            get { var n = EmbeddedTree.SelectedNode; return (string)ViewState["SelectedText"] ?? (n == null ? "" : n.Text); }
            set { ViewState["SelectedText"] = value; }
        }

        public string SelectedValue { get { return EmbeddedTree.SelectedValue; } }
        /// <summary>
        /// These client handler names are only stored, and nothing here renders or calls them.
        /// Telerik's drop-down tree calls these client functions when entries are added or removed,
        /// the drop-down closes or the clear button is clicked.
        /// </summary>
        public string OnClientEntryAdded { get; set; }
        public string OnClientEntryAdding { get; set; }
        public string OnClientEntryRemoved { get; set; }
        public string OnClientDropDownClosed { get; set; }
        public string OnClientClearButtonClicked { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var tree = EmbeddedTree;
            tree.NodeClick += (s, a) => ViewState["SelectedText"] = null;
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            w.WriteEncodedText(SelectedText);
            w.RenderEndTag();
            EmbeddedTree.RenderControl(w);
        }
    }

    /// <summary>A tooltip is shown by client script on hover; without it the control renders nothing.</summary>
    public partial class RadToolTip : RadWebControl
    {
        public string TargetControlID { get; set; }
        public bool IsClientID { get; set; }
        public string Text { get; set; }
        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class SeriesItem
    {
        public SeriesItem() { }
        public SeriesItem(decimal? y) { Y = y; }
        public SeriesItem(decimal? x, decimal? y) { X = x; Y = y; }
        public decimal? X { get; set; }
        public decimal? Y { get; set; }
    }

    public partial class TooltipsAppearance { public string DataFormatString { get; set; } }
    public partial class TitleAppearance { public string Text { get; set; } }

    public partial class AxisItem
    {
        public AxisItem() { }
        public AxisItem(string text) { LabelText = text; }
        public string LabelText { get; set; }
    }

    public partial class AxisItemsCollection : List<AxisItem>
    {
        public void Add(string text) { Add(new AxisItem(text)); }
    }

    public partial class Axis
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AxisItemsCollection Items { get; } = new AxisItemsCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TitleAppearance TitleAppearance { get; } = new TitleAppearance();
    }

    public abstract partial class SeriesBase
    {
        public string Name { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<SeriesItem> Items { get; } = new List<SeriesItem>();
        /// <summary>
        /// DataFormatString is never read here, so the table writes point values exactly as they
        /// are. Telerik's chart uses this format for the tooltips it shows on its points.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TooltipsAppearance TooltipsAppearance { get; } = new TooltipsAppearance();
    }

    public partial class LineSeries : SeriesBase { }
    public partial class ScatterLineSeries : SeriesBase { }

    public partial class PlotArea
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<SeriesBase> Series { get; } = new List<SeriesBase>();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Axis XAxis { get; } = new Axis();
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadHtmlChart : RadWebControl
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public PlotArea PlotArea { get; } = new PlotArea();

        protected override void RenderContents(HtmlTextWriter w)
        {
            foreach (var series in PlotArea.Series)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Table);
                w.RenderBeginTag(HtmlTextWriterTag.Caption);
                w.WriteEncodedText(series.Name ?? "");
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (var h in new[] { PlotArea.XAxis.TitleAppearance.Text ?? "X", series.Name ?? "Y" })
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Th); w.WriteEncodedText(h); w.RenderEndTag();
                }
                w.RenderEndTag();
                for (int i = 0; i < series.Items.Count; i++)
                {
                    var p = series.Items[i];
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    // A point without an X value is labelled by the x-axis item of its index.
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    if (p.X.HasValue || i >= PlotArea.XAxis.Items.Count) w.Write(p.X); else w.WriteEncodedText(PlotArea.XAxis.Items[i].LabelText ?? "");
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td); w.Write(p.Y); w.RenderEndTag();
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }
        }
    }
}

namespace Telerik.Web.UI.Calendar
{
    public partial class SelectedDatesEventArgs : EventArgs
    {
        public SelectedDatesEventArgs(DateTimeCollection selectedDates) { SelectedDates = selectedDates; }
        public DateTimeCollection SelectedDates { get; private set; }
    }

    public delegate void SelectedDatesEventHandler(object sender, SelectedDatesEventArgs e);
}
