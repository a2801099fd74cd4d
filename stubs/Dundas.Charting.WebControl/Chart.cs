// Stand-in for the Dundas chart web control, written from how the production-analysis views and the designer's schedule graph
// call it: a plain renderer that keeps the chart's areas, axes, titles and series and shows them as an HTML table of each
// series' points (Save draws a simple bar picture of them; the schedule graph is drawn in the browser from the points it is sent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Keeps a chart's areas, axes, titles and series with their points, and turns them into output
    /// three ways: RenderContents writes an HTML table per area, Save paints a PNG of bars, and
    /// HitTest maps a pixel to an area, series and point. All three start from AreasWithSeries,
    /// which lists the declared areas plus any area a series names, keeping only areas that hold a
    /// series. AreaName puts a series with no ChartArea into the first declared area, or "Default"
    /// when none is declared. AddXY builds the points; AxisScaleView keeps its zoom window apart
    /// from the axis range.
    /// </summary>
    public enum SeriesChartType { StackedBar, Line, StackedBar100, StackedColumn }
    public enum MarkerStyle { None, Circle }
    public enum ChartDashStyle { NotSet, Solid, Dash, Dot, DashDot, DashDotDot }
    public enum GradientType { None, TopBottom }
    public enum IntervalAutoMode { FixedCount, VariableCount }
    public enum ScrollBarButtonStyle { None, SmallScroll }
    public enum Docking { Top, Bottom, Left, Right }
    public enum DateTimeIntervalType { Auto, Seconds, Minutes, Hours, Days }

    [Flags]
    public enum LabelsAutoFitStyle { None = 0, IncreaseFont = 1, DecreaseFont = 2, OffsetLabels = 4, LabelsAngleStep30 = 8, StaggeredLabels = 16 }

    /// <summary>A position in percent of the chart.</summary>
    public partial class ElementPosition
    {
        public bool Auto { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public void FromRectangleF(RectangleF rect)
        {
            X = rect.X;
            Y = rect.Y;
            Width = rect.Width;
            Height = rect.Height;
        }

        public RectangleF ToRectangleF()
        {
            return new RectangleF(X, Y, Width, Height);
        }
    }

    public partial class LabelStyle
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
        public bool ShowEndLabels { get; set; }
        public int FontAngle { get; set; }
    }

    public partial class AxisLabels
    {
        private readonly LabelStyle _style = new LabelStyle();

        public LabelStyle LabelStyle { get { return _style; } }
    }

    public partial class LineStyle
    {
        public Color LineColor { get; set; }
    }

    public partial class AxisScrollBar
    {
        public Color BackColor { get; set; }
        public Color ButtonColor { get; set; }
        public ScrollBarButtonStyle Buttons { get; set; }
        public Color LineColor { get; set; }
    }

    /// <summary>The part of an axis that is in view.</summary>
    public partial class AxisScaleView
    {
        private readonly Axis _axis;
        private double? _min, _max;

        internal AxisScaleView(Axis axis)
        {
            _axis = axis;
        }

        public double GetViewMinimum()
        {
            return _min ?? _axis.Minimum;
        }

        public double GetViewMaximum()
        {
            return _max ?? _axis.Maximum;
        }

        public void Zoom(double viewStart, double viewEnd)
        {
            _min = viewStart;
            _max = viewEnd;
        }

        public void ZoomReset()
        {
            _min = _max = null;
        }
    }

    public partial class CustomLabel
    {
        public double FromPosition { get; set; }
        public double ToPosition { get; set; }
        public string Text { get; set; }
    }

    public partial class CustomLabelsCollection : List<CustomLabel>
    {
        public void Add(double fromPosition, double toPosition, string text)
        {
            Add(new CustomLabel { FromPosition = fromPosition, ToPosition = toPosition, Text = text });
        }
    }

    public partial class Axis
    {
        private readonly AxisLabels _labels = new AxisLabels();
        private readonly LineStyle _majorGrid = new LineStyle(), _majorTickMark = new LineStyle();
        private readonly AxisScrollBar _scrollBar = new AxisScrollBar();
        private readonly CustomLabelsCollection _customLabels = new CustomLabelsCollection();

        public Axis()
        {
            View = new AxisScaleView(this);
        }

        public string Title { get; set; }
        public Font TitleFont { get; set; }
        public Color TitleColor { get; set; }
        public Color LineColor { get; set; }
        public LineStyle MajorGrid { get { return _majorGrid; } }
        public LineStyle MajorTickMark { get { return _majorTickMark; } }
        public bool Margin { get; set; }
        public AxisLabels Labels { get { return _labels; } }
        public LabelStyle LabelStyle { get { return _labels.LabelStyle; } }
        public LabelsAutoFitStyle LabelsAutoFitStyle { get; set; }
        public int LabelsAutoFitMaxFontSize { get; set; }
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public AxisScaleView View { get; private set; }
        public CustomLabelsCollection CustomLabels { get { return _customLabels; } }
        public AxisScrollBar ScrollBar { get { return _scrollBar; } }
        public bool StartFromZero { get; set; }
    }

    /// <summary>The cursor line of an axis.</summary>
    public partial class Cursor
    {
        public double Position { get; set; }
    }

    public partial class Area3DStyle
    {
        public bool Enable3D { get; set; }
    }

    public partial class ChartArea
    {
        private readonly ElementPosition _position = new ElementPosition { Auto = true };
        private readonly Axis _axisX = new Axis(), _axisY = new Axis();
        private readonly Area3DStyle _area3DStyle = new Area3DStyle();
        private readonly Cursor _cursorX = new Cursor();

        public string Name { get; set; }
        public ElementPosition Position { get { return _position; } }
        public Color BorderColor { get; set; }
        public ChartDashStyle BorderStyle { get; set; }
        public Color BackColor { get; set; }
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        public Axis AxisX { get { return _axisX; } }
        public Axis AxisY { get { return _axisY; } }
        public Area3DStyle Area3DStyle { get { return _area3DStyle; } }
        public Cursor CursorX { get { return _cursorX; } }
    }

    public partial class ChartAreaCollection : List<ChartArea>
    {
        /// <summary>The area of that name; the chart's default area is made on first use.</summary>
        public ChartArea this[string name]
        {
            get
            {
                var area = this.FirstOrDefault(a => a.Name == name);
                if (area == null)
                    Add(area = new ChartArea { Name = name });
                return area;
            }
        }
    }

    public partial class Title
    {
        private readonly ElementPosition _position = new ElementPosition();

        public Title()
        {
            Font = new Font(FontFamily.GenericSansSerif, 8);
        }

        public string Text { get; set; }
        public Font Font { get; set; }
        public ContentAlignment Alignment { get; set; }
        public Docking Docking { get; set; }
        public bool DockInsideChartArea { get; set; }
        public string DockToChartArea { get; set; }
        public int DockOffset { get; set; }
        public ElementPosition Position { get { return _position; } }
    }

    public partial class TitleCollection : List<Title>
    {
        public Title Add(string text)
        {
            var title = new Title { Text = text };
            Add(title);
            return title;
        }
    }

    public partial class Legend
    {
        public bool Enabled { get; set; }
    }

    public partial class BorderSkin
    {
        public Color PageColor { get; set; }
    }

    public partial class DataPoint
    {
        public DataPoint()
        {
            YValues = new double[1];
        }

        public DataPoint(double xValue, double yValue)
            : this()
        {
            XValue = xValue;
            YValues[0] = yValue;
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        /// <summary>The text of a point added with a text X value (its XValue stays 0).</summary>
        public string AxisLabel { get; set; }
        public string ToolTip { get; set; }

        internal string XText
        {
            get { return AxisLabel ?? Convert.ToString(XValue); }
        }
    }

    public partial class DataPointCollection : List<DataPoint>
    {
        /// <summary>Adds the point and returns its index: a number or date X is the point's XValue (a date as OLE date), any
        /// other X its label; a missing Y (null, DBNull) is 0.</summary>
        public int AddXY(object xValue, object yValue)
        {
            var point = new DataPoint(0, yValue == null || yValue is DBNull ? 0 : Convert.ToDouble(yValue));
            if (xValue is DateTime)
                point.XValue = ((DateTime)xValue).ToOADate();
            else if (xValue is IConvertible && !(xValue is string) && !(xValue is DBNull))
                point.XValue = Convert.ToDouble(xValue);
            else
                point.AxisLabel = Convert.ToString(xValue);
            Add(point);
            return Count - 1;
        }
    }

    public partial class Series
    {
        private readonly DataPointCollection _points = new DataPointCollection();
        private readonly Dictionary<string, string> _custom = new Dictionary<string, string>();

        public Series()
        {
            Enabled = true;
        }

        public Series(string name)
            : this()
        {
            Name = name;
        }

        public string Name { get; set; }
        public bool Enabled { get; set; }
        public DataPointCollection Points { get { return _points; } }
        public string ChartArea { get; set; }
        public string ToolTip { get; set; }
        public SeriesChartType Type { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public int MarkerSize { get; set; }
        public int ShadowOffset { get; set; }
        public Color ShadowColor { get; set; }
        public Color Color { get; set; }
        public int BorderWidth { get; set; }
        public Color BorderColor { get; set; }
        public ChartDashStyle BorderStyle { get; set; }
        public GradientType BackGradientType { get; set; }
        public Color BackGradientEndColor { get; set; }
        public bool ShowLabelAsValue { get; set; }
        public Color LabelBackColor { get; set; }

        /// <summary>Custom attributes (e.g. "StackedGroupName").</summary>
        public string this[string name]
        {
            get { string value; return _custom.TryGetValue(name, out value) ? value : null; }
            set { _custom[name] = value; }
        }
    }

    public partial class SeriesCollection : IEnumerable<Series>
    {
        private readonly List<Series> _series = new List<Series>();

        public int Count { get { return _series.Count; } }

        public Series this[string name] { get { return _series.FirstOrDefault(s => s.Name == name); } }

        public Series this[int index] { get { return _series[index]; } }

        public Series Add(string name)
        {
            var series = new Series { Name = name };
            _series.Add(series);
            return series;
        }

        public void Add(Series series)
        {
            _series.Add(series);
        }

        public bool Remove(Series series)
        {
            return _series.Remove(series);
        }

        public void Clear()
        {
            _series.Clear();
        }

        public int GetIndex(string name)
        {
            return _series.FindIndex(s => s.Name == name);
        }

        public IEnumerator<Series> GetEnumerator()
        {
            return _series.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>What a chart's painting gives its handlers: the graphics and the conversion from percent to pixels.</summary>
    public partial class ChartGraphics
    {
        private readonly SizeF _size;

        public ChartGraphics(Graphics graphics, SizeF size)
        {
            Graphics = graphics;
            _size = size;
        }

        public Graphics Graphics { get; private set; }

        public RectangleF GetAbsoluteRectangle(RectangleF relative)
        {
            return new RectangleF(relative.X * _size.Width / 100, relative.Y * _size.Height / 100, relative.Width * _size.Width / 100, relative.Height * _size.Height / 100);
        }
    }

    public partial class ChartPaintEventArgs : EventArgs
    {
        public ChartPaintEventArgs(ChartGraphics chartGraphics)
        {
            ChartGraphics = chartGraphics;
        }

        public ChartGraphics ChartGraphics { get; private set; }
    }

    public delegate void PaintEventHandler(object sender, ChartPaintEventArgs e);

    public partial class NamedImage
    {
        public NamedImage(string name, System.Drawing.Image image)
        {
            Name = name;
            Image = image;
        }

        public string Name { get; private set; }
        public System.Drawing.Image Image { get; private set; }
    }

    public partial class NamedImageCollection : List<NamedImage>
    {
        /// <summary>The index of the named image, or -1.</summary>
        public int GetIndex(string name)
        {
            return FindIndex(i => i.Name == name);
        }
    }

    /// <summary>What is at a point of the chart: the area, the series and its point (Series null and PointIndex -1 off any).</summary>
    public partial class HitTestResult
    {
        public HitTestResult()
        {
            PointIndex = -1;
        }

        public ChartArea ChartArea { get; set; }
        public Series Series { get; set; }
        public int PointIndex { get; set; }
    }

    public partial class Chart : System.Web.UI.WebControls.WebControl
    {
        private readonly SeriesCollection _series = new SeriesCollection();
        private readonly ChartAreaCollection _chartAreas = new ChartAreaCollection();
        private readonly TitleCollection _titles = new TitleCollection();
        private readonly Legend _legend = new Legend();
        private readonly BorderSkin _borderSkin = new BorderSkin();
        private readonly NamedImageCollection _images = new NamedImageCollection();

        public Chart() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>Raised for each chart area as the chart's picture is drawn.</summary>
        public event PaintEventHandler Paint;

        public SeriesCollection Series { get { return _series; } }
        public ChartAreaCollection ChartAreas { get { return _chartAreas; } }
        public TitleCollection Titles { get { return _titles; } }
        public Legend Legend { get { return _legend; } }
        public BorderSkin BorderSkin { get { return _borderSkin; } }
        public NamedImageCollection Images { get { return _images; } }
        public bool MapEnabled { get; set; }
        public Color BorderLineColor { get; set; }
        public Color BackGradientEndColor { get; set; }

        /// <summary>The area, series and point at a point of the chart's picture: the areas side by side, each series a band
        /// in it, each point a bar in its series' band; a series without points is not hit.</summary>
        public HitTestResult HitTest(int x, int y)
        {
            // The real control hit-tests the elements it actually drew; here the width is split
            // evenly into areas, series bands and point bars, with 400 pixels when no width is
            // set. For example, with width 400, two areas, two series in the second area and ten
            // points in its first series, x = 250 gives area 250*2/400 = 1 and band 50*2/200 = 0.
            // The band is 100 pixels wide, so the point is (50 - 0)*10/100 = 5. Height and y play
            // no part.
            var width = Width.IsEmpty ? 400 : (int)Width.Value;
            var areas = AreasWithSeries();
            if (areas.Count == 0 || x < 0 || x >= width)
                return new HitTestResult();
            var area = areas[Math.Min(areas.Count - 1, x * areas.Count / width)];
            var inArea = _series.Where(s => AreaName(s) == area.Name).ToList();
            var areaWidth = width / areas.Count;
            var slot = inArea.Count == 0 ? -1 : Math.Min(inArea.Count - 1, (x % areaWidth) * inArea.Count / areaWidth);
            var series = slot < 0 ? null : inArea[slot];
            if (series == null || series.Points.Count == 0)
                return new HitTestResult { ChartArea = area };
            var slotWidth = Math.Max(1, areaWidth / inArea.Count);
            var pointIndex = Math.Min(series.Points.Count - 1, (x % areaWidth - slot * slotWidth) * series.Points.Count / slotWidth);
            return new HitTestResult { ChartArea = area, Series = series, PointIndex = Math.Max(0, pointIndex) };
        }

        /// <summary>Writes a PNG of the chart: for each area, one bar a point, in its series' colour.</summary>
        public void Save(Stream stream)
        {
            // The real control paints the whole chart, including axes, titles and legend. This one
            // fills only one bar per point, scaled to the area's largest Y (at least 1), on a 400
            // by 300 bitmap when no size is set. Paint is raised once for each area, with that
            // area as the sender.
            var width = Width.IsEmpty ? 400 : (int)Width.Value;
            var height = Height.IsEmpty ? 300 : (int)Height.Value;
            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                var areas = AreasWithSeries();
                for (var i = 0; i < areas.Count; i++)
                {
                    var bounds = new RectangleF(i * width / (float)areas.Count, 0, width / (float)areas.Count, height);
                    var points = _series.Where(s => AreaName(s) == areas[i].Name).SelectMany(s => s.Points.Select(p => Tuple.Create(s, p))).ToList();
                    var max = Math.Max(1, points.Select(p => p.Item2.YValues[0]).DefaultIfEmpty(0).Max());
                    for (var j = 0; j < points.Count; j++)
                    {
                        var barWidth = bounds.Width / points.Count;
                        var barHeight = (float)(points[j].Item2.YValues[0] / max * (height - 20));
                        using (var brush = new SolidBrush(points[j].Item1.Color.IsEmpty ? Color.SteelBlue : points[j].Item1.Color))
                            graphics.FillRectangle(brush, bounds.X + j * barWidth + 1, height - barHeight, Math.Max(1, barWidth - 2), barHeight);
                    }
                    if (Paint != null)
                        Paint(areas[i], new ChartPaintEventArgs(new ChartGraphics(graphics, new SizeF(width, height))));
                }
                bitmap.Save(stream, ImageFormat.Png);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "chart");
        }

        /// <summary>Each area with its title and a table of its series' points.</summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The real control's page output is the chart picture. Here each area gives a table:
            // its caption is the title at the same index, or else the area's name, and each point
            // is a row of series name, X text and Y value.
            var areas = AreasWithSeries();
            for (var i = 0; i < areas.Count; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "chartArea");
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                var title = i < _titles.Count ? _titles[i].Text : areas[i].Name;
                writer.Write("<caption>{0}</caption>", HttpUtility.HtmlEncode(title));
                foreach (var series in _series.Where(s => AreaName(s) == areas[i].Name))
                {
                    foreach (var point in series.Points)
                    {
                        writer.Write("<tr class=\"point\" title=\"{3}\"><td>{0}</td><td>{1}</td><td>{2}</td></tr>", HttpUtility.HtmlEncode(series.Name),
                            HttpUtility.HtmlEncode(point.XText), point.YValues[0].ToString("0.###", System.Globalization.CultureInfo.InvariantCulture),
                            HttpUtility.HtmlAttributeEncode(point.ToolTip));
                    }
                }
                writer.RenderEndTag();
            }
        }

        private List<ChartArea> AreasWithSeries()
        {
            var areas = _chartAreas.ToList();
            foreach (var name in _series.Select(AreaName).Distinct())
                if (!areas.Any(a => a.Name == name))
                    areas.Add(new ChartArea { Name = name });
            return areas.Where(a => _series.Any(s => AreaName(s) == a.Name)).ToList();
        }

        /// <summary>A series without an area is drawn in the first one.</summary>
        private string AreaName(Series series)
        {
            return string.IsNullOrEmpty(series.ChartArea) ? (_chartAreas.Count > 0 ? _chartAreas[0].Name : "Default") : series.ChartArea;
        }
    }
}
