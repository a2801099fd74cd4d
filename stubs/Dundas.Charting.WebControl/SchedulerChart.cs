// Stand-in for the Dundas chart web control, written from how the designer's schedule graph calls it: a plain renderer that keeps the chart's areas, axes, series and points (the page draws the graph on the client from the points it is sent) and renders an empty box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dundas.Charting.WebControl
{
    public enum DateTimeIntervalType
    {
        Auto,
        Seconds,
        Minutes,
        Hours,
        Days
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
    }

    public partial class DataPointCollection : List<DataPoint>
    {
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }
    }

    public partial class Series
    {
        private readonly DataPointCollection _points = new DataPointCollection();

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
        public Color Color { get; set; }
        public bool Enabled { get; set; }

        public DataPointCollection Points
        {
            get { return _points; }
        }
    }

    public partial class SeriesCollection : IEnumerable<Series>
    {
        private readonly List<Series> _series = new List<Series>();

        public int Count
        {
            get { return _series.Count; }
        }

        public Series this[int index]
        {
            get { return _series[index]; }
        }

        public Series this[string name]
        {
            get { return _series.FirstOrDefault(s => s.Name == name); }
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

        /// <summary>The index of the named series, or -1.</summary>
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
        private readonly CustomLabelsCollection _customLabels = new CustomLabelsCollection();

        public Axis()
        {
            View = new AxisScaleView(this);
        }

        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public AxisScaleView View { get; private set; }

        public CustomLabelsCollection CustomLabels
        {
            get { return _customLabels; }
        }
    }

    /// <summary>The cursor line of an axis.</summary>
    public partial class Cursor
    {
        public double Position { get; set; }
    }

    public partial class ChartArea
    {
        public ChartArea()
        {
            AxisX = new Axis();
            AxisY = new Axis();
            CursorX = new Cursor();
        }

        public string Name { get; set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Cursor CursorX { get; private set; }
    }

    public partial class ChartAreaCollection : List<ChartArea>
    {
        /// <summary>The named area; a chart gets the area the first time it is named.</summary>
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

    /// <summary>What is at a point of the chart: a series' point, or nothing (null Series).</summary>
    public partial class HitTestResult
    {
        public Series Series { get; set; }
        public int PointIndex { get; set; }
    }

    public partial class Chart : System.Web.UI.WebControls.WebControl
    {
        private readonly SeriesCollection _series = new SeriesCollection();
        private readonly ChartAreaCollection _chartAreas = new ChartAreaCollection();
        private readonly NamedImageCollection _images = new NamedImageCollection();

        public Chart()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public SeriesCollection Series
        {
            get { return _series; }
        }

        public ChartAreaCollection ChartAreas
        {
            get { return _chartAreas; }
        }

        public NamedImageCollection Images
        {
            get { return _images; }
        }

        /// <summary>No picture is drawn, so no pixel is known to hold a point.</summary>
        public HitTestResult HitTest(int x, int y)
        {
            return new HitTestResult { PointIndex = -1 };
        }
    }
}
