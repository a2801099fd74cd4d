// Stand-in for the Dundas chart web control: the axis, scroll and area settings that the online scheduler dialog's graph sets; they change nothing in the plain rendering.
namespace Dundas.Charting.WebControl
{
    public enum TickMarkStyle { None, Outside, Inside, Cross }

    public partial class Axis
    {
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    public partial class LabelStyle
    {
        public string Format { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public partial class LineStyle
    {
        public TickMarkStyle Style { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public partial class AxisScrollBar
    {
        public double Size { get; set; }
    }

    public partial class AxisScaleView
    {
        public DateTimeIntervalType MinSizeType { get; set; }
        public DateTimeIntervalType SizeType { get; set; }
        public DateTimeIntervalType SmallScrollMinSizeType { get; set; }
        public double SmallScrollSize { get; set; }
        public DateTimeIntervalType SmallScrollSizeType { get; set; }
    }

    public partial class ChartArea
    {
        private readonly Axis _axisY2 = new Axis();

        /// <summary>The second value axis, on the right.</summary>
        public Axis AxisY2 { get { return _axisY2; } }
    }
}
