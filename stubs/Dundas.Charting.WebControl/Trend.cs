// Stand-in for the Dundas chart: what the trend views set (shadows and labels, drawing only).
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    public partial class ChartArea
    {
        public Color ShadowColor { get; set; }
        public int ShadowOffset { get; set; }
    }

    public partial class DataPoint
    {
        public bool ShowLabelAsValue { get; set; }
    }
}

namespace Dundas.Charting.WebControl
{
    public partial class Area3DStyle
    {
        public int XAngle { get; set; }
        public int YAngle { get; set; }
        public int WallWidth { get; set; }
    }
}
