/*
 * Lays out a fixed number of chart areas on one Dundas chart and gives each a title clipped to
 * fit. The constructor fills one position rectangle per expected area, chosen by the count. Each
 * AddChartArea call takes the next rectangle in order of addition and attaches a title docked
 * above that area. The title text is then shortened with a trailing ellipsis until its measured
 * width fits. Areas must be added one at a time to a chart that starts with no areas or titles, so
 * that area and title indexes stay equal.
 */
using System.Drawing;

using Dundas.Charting.WebControl;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;



namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    public class ChartAreaPlacer
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(ChartAreaPlacer));

        /// <summary>
        /// Positions are relative values on the chart library's 0 to 100 scale. Each layout's X and
        /// width values leave small gaps; for example, two columns sit at x 1 and 51 with width 47.
        /// </summary>
        const int CHRAT_1_HIGHT= 95;
        const int CHRAT_1_WIDTH = 97;
        const int CHRAT_1_X = 1;
        const int CHRAT_1_Y = 5;

        const int CHRAT_2_HIGHT = 95;
        const int CHRAT_2_WIDTH = 47;
        const int CHRAT_2_LEFT_X = 1;
        const int CHRAT_2_RIGHT_X = 51;
        const int CHRAT_2_Y = 5;

        const int CHRAT_3_HIGHT = 95;
        const int CHRAT_3_WIDTH = 31;
        const int CHRAT_3_LEFT_X = 1;
        const int CHRAT_3_MIDLE_X = 34;
        const int CHRAT_3_RIGHT_X = 67;
        const int CHRAT_3_Y = 5;

        const int CHRAT_4_HIGHT = 44;
        const int CHRAT_4_WIDTH = 47;
        const int CHRAT_4_LEFT_X = 1;
        const int CHRAT_4_RIGHT_X = 51;
        const int CHRAT_4_LOWER_Y= 6;
        const int CHRAT_4_UPER_Y = 56;

        const int CHRAT_6_HIGHT = 44;
        const int CHRAT_6_WIDTH = 31;
        const int CHRAT_6_LEFT_X = 1;
        const int CHRAT_6_MIDLE_X = 34;
        const int CHRAT_6_RIGHT_X = 67;
        const int CHRAT_6_LOWER_Y = 6;
        const int CHRAT_6_UPER_Y = 56;

        const int CHRAT_8_HIGHT = 44;
        const int CHRAT_8_WIDTH = 23;
        const int CHRAT_8_LEFT_X = 1;
        const int CHRAT_8_MIDLE_LEFT_X = 26;
        const int CHRAT_8_MIDLE_RIGHT_X = 51;
        const int CHRAT_8_RIGHT_X = 76;
        const int CHRAT_8_LOWER_Y = 6;
        const int CHRAT_8_UPER_Y = 56;

        const int CHRAT_TOPOLOGY_HEIGHT = 25;
        const int CHRAT_TOPOLOGY_WIDTH = 72;
        const double CHRAT_TOPOLOGY_WIDTH_PRCTS = 0.72;
        const int CHRAT_TOPOLOGY_Y_SPACE_BETWEEN_GRAPHS = 10;
        const int CHRAT_TOPOLOGY_X = 1;
        const int CHRAT_1_TOPOLOGY_Y = 5;
        const int CHRAT_2_TOPOLOGY_Y = 40;
        const int CHRAT_3_TOPOLOGY_Y = 75;

        const double TITLE_WIDTH = 0.85;
        const double CHART_1_WIDTH = 0.97;
        const double CHART_2_WIDTH = 0.47;
        const double CHART_3_WIDTH = 0.31;

        /// <summary>
        /// One rectangle per expected area, indexed by order of addition.
        /// </summary>
        readonly RectangleF[] _chartRects;
        readonly int _chartsNumber;
        readonly Chart _chart;
        /// <summary>
        /// Set to "Online" in the constructor, which makes GenereateTitle size titles from
        /// CalculatChartAreaWidth.
        /// </summary>
        readonly string _graphsOrigin;


        public ChartAreaPlacer(int chartsNumber, Chart chart)
        {
            _logger.Entry("ChartAreaPlacer Ctor");
            _logger.Debug("Chart number is: " + chartsNumber);
            _chartsNumber = chartsNumber;
            _chart = chart;
            _chartRects = new RectangleF[_chartsNumber];
            _graphsOrigin = "Online";
        
            // Layouts by count: 1 fills the width, and 2 and 3 are single rows of columns. 4 is a
            // two-by-two grid. 5 puts two areas in the y=6 row and three in the y=56 row. 6 is
            // three by two, 7 puts three in the y=6 row and four below, and 8 is four by two. Zero
            // leaves the array empty.
            switch (chartsNumber)
            {
                case 1:
                    _chartRects[0] = new RectangleF(CHRAT_1_X, CHRAT_1_Y, CHRAT_1_WIDTH, CHRAT_1_HIGHT);
                    break;
                case 2:
                    _chartRects[0] = new RectangleF(CHRAT_2_LEFT_X, CHRAT_2_Y, CHRAT_2_WIDTH, CHRAT_2_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_2_RIGHT_X, CHRAT_2_Y, CHRAT_2_WIDTH, CHRAT_2_HIGHT);
                    break;
                case 3:
                    _chartRects[0] = new RectangleF(CHRAT_3_LEFT_X, CHRAT_3_Y, CHRAT_3_WIDTH, CHRAT_3_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_3_MIDLE_X, CHRAT_3_Y, CHRAT_3_WIDTH, CHRAT_3_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_3_RIGHT_X, CHRAT_3_Y, CHRAT_3_WIDTH, CHRAT_3_HIGHT);
                    break;
                case 4:
                    _chartRects[0] = new RectangleF(CHRAT_4_LEFT_X,  CHRAT_4_LOWER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_4_RIGHT_X, CHRAT_4_LOWER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_4_LEFT_X,  CHRAT_4_UPER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    _chartRects[3] = new RectangleF(CHRAT_4_RIGHT_X, CHRAT_4_UPER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    break;
                case 5:
                    _chartRects[0] = new RectangleF(CHRAT_6_LEFT_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_6_MIDLE_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_6_RIGHT_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[3] = new RectangleF(CHRAT_6_LEFT_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[4] = new RectangleF(CHRAT_6_MIDLE_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    break;
                case 6:
                    _chartRects[0] = new RectangleF(CHRAT_6_LEFT_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_6_MIDLE_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_6_RIGHT_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[3] = new RectangleF(CHRAT_6_LEFT_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[4] = new RectangleF(CHRAT_6_MIDLE_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    _chartRects[5] = new RectangleF(CHRAT_6_RIGHT_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
                    break;
                case 7:
                    _chartRects[0] = new RectangleF(CHRAT_8_LEFT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_8_MIDLE_LEFT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_8_MIDLE_RIGHT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[3] = new RectangleF(CHRAT_8_RIGHT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[4] = new RectangleF(CHRAT_8_LEFT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[5] = new RectangleF(CHRAT_8_MIDLE_LEFT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[6] = new RectangleF(CHRAT_8_MIDLE_RIGHT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    break;
                case 8:
                    _chartRects[0] = new RectangleF(CHRAT_8_LEFT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_8_MIDLE_LEFT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_8_MIDLE_RIGHT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[3] = new RectangleF(CHRAT_8_RIGHT_X, CHRAT_8_LOWER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[4] = new RectangleF(CHRAT_8_LEFT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[5] = new RectangleF(CHRAT_8_MIDLE_LEFT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[6] = new RectangleF(CHRAT_8_MIDLE_RIGHT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    _chartRects[7] = new RectangleF(CHRAT_8_RIGHT_X, CHRAT_8_UPER_Y, CHRAT_8_WIDTH, CHRAT_8_HIGHT);
                    break;
                case 0:
                    break;
                // For nine or more areas only the first four slots get positions: a two-by-two
                // grid filled from the y=56 row first. Later slots keep a default RectangleF. A
                // negative count fails earlier, when the array is allocated.
                default:
                    _chartRects[0] = new RectangleF(CHRAT_4_LEFT_X, CHRAT_4_UPER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    _chartRects[1] = new RectangleF(CHRAT_4_RIGHT_X, CHRAT_4_UPER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    _chartRects[2] = new RectangleF(CHRAT_4_LEFT_X, CHRAT_4_LOWER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    _chartRects[3] = new RectangleF(CHRAT_4_RIGHT_X, CHRAT_4_LOWER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
                    break;
            }

            _logger.Exit("ChartAreaPlacer Ctor");
        }

        /// <summary>
        /// The new area's index in ChartAreas picks both its rectangle and its title, so the third
        /// call uses _chartRects[2] and Titles[2]. More calls than chartsNumber throw
        /// IndexOutOfRangeException. The title docks to the chart area whose name is the index
        /// string, so areas are expected to be named "0", "1" and so on.
        /// </summary>
        public void AddChartArea(ChartArea chartArea, string chartTitle)
        {
            _logger.Entry("AddChartArea");

            _chart.ChartAreas.Add(chartArea);
            int chartPlacementIndex = _chart.ChartAreas.Count - 1;
            var chartRect = _chartRects[chartPlacementIndex];
            
            chartArea.Position.FromRectangleF(chartRect);
            // An empty title is added first so that its default font can be used to measure the
            // text before the text is set.
            _chart.Titles.Add("");
           
            //Generate Title for chart area
            string title = GenereateTitle(chartTitle, _chart.Titles[chartPlacementIndex].Font);
           
            //Set tiltle properties
            _chart.Titles[chartPlacementIndex].Text = title;
            _chart.Titles[chartPlacementIndex].Alignment = ContentAlignment.TopLeft;
            _chart.Titles[chartPlacementIndex].Docking = Docking.Top;
            _chart.Titles[chartPlacementIndex].DockInsideChartArea = false;
            _chart.Titles[chartPlacementIndex].DockToChartArea = chartPlacementIndex.ToString();
            _chart.Titles[chartPlacementIndex].DockOffset = 0;
            _logger.Exit("AddChartArea");
        }


        /// <summary>
        /// Drops one character at a time and appends "...", remeasuring each candidate, until it
        /// fits width or no characters are left. Null text becomes "". For example, if
        /// "Transactions per second" is too wide, "Transactions per secon..." is tried next. At
        /// length zero the result is "..." even if that still exceeds width.
        /// </summary>
        private string Calculate(Graphics graphics, string text, Font font, double width)
        {
            text = text ?? "";
            int length = text.Length;
            SizeF size = graphics.MeasureString(text, font);
            string result = text;
            while (width < size.Width && length > 0)
            {
                result = text.Substring(0, length = length - 1) + "...";
                size = graphics.MeasureString(result, font);
            }
            return result;
        }

        /// <summary>
        /// Picks a width fraction by count. Multiples of 3 (3, 6, and also 0 and 9) use 0.31, other
        /// even counts (2, 4, 8) use 0.47, and the rest (1, 5, 7) use 0.97. For a chart width of
        /// 900 with 4 areas this gives 0.47 × 900 = 423.
        /// </summary>
        private double CalculatChartAreaWidth(Chart chart)
        {
            if(_chartsNumber %3==0)
                return CHART_3_WIDTH * chart.Width.Value;
            if(_chartsNumber % 2 == 0)
                return CHART_2_WIDTH * chart.Width.Value;

            return CHART_1_WIDTH * chart.Width.Value;
        }

        /// <summary>
        /// A 1×1 bitmap only supplies a Graphics object for text measurement, and both are disposed
        /// on exit. The limit is 85% of the area width, so the 423 above allows 359.55 before
        /// truncation.
        /// </summary>
        private string GenereateTitle(string actualTitle, Font font)
        {
           
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
            {

                double maxTitleWidth = (string.Compare(_graphsOrigin, "Online") == 0) ? TITLE_WIDTH * CalculatChartAreaWidth(_chart) 
                                                                   : TITLE_WIDTH * CHRAT_TOPOLOGY_WIDTH_PRCTS * _chart.Width.Value;
                return Calculate(g, actualTitle, font, maxTitleWidth);
            }
        }
    }
}
