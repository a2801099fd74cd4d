/*
 * Lays out a Dundas chart's areas in a fixed grid chosen by how many areas there are, and gives
 * each area a title trimmed to fit its column. The constructor computes one rectangle per area.
 * AddChartArea then adds an area, places it with the rectangle at its index, and adds a title
 * docked to it. GenereateTitle turns the column's share of the chart width into a pixel limit, and
 * Calculate shortens the title with "..." until it fits. The index is the chart's area count minus
 * one, so the chart must hold only areas added here, in order, and no more than the count given.
 */
using System.Web.UI;
using IXVEVO.LT.Logger;
using System.Drawing;
using Dundas.Charting.WebControl;

namespace IXVEVO.PC.Web.UI.Online
{

	public class ChartAreaPlacer
	{
		/// <summary>
		/// Positions and sizes are in the units the area's Position takes: 0–100 across and down
		/// the chart. Two columns of width 47 at X 1 and 51 span 1–48 and 51–98, which leaves a gap
		/// of 3 between them.
		/// </summary>
		private const int CHRAT_1_HIGHT = 95;
		private const int CHRAT_1_WIDTH = 97;
		private const int CHRAT_1_X = 1;
		private const int CHRAT_1_Y = 5;
		private const int CHRAT_2_HIGHT = 95;
		private const int CHRAT_2_WIDTH = 47;
		private const int CHRAT_2_LEFT_X = 1;
		private const int CHRAT_2_RIGHT_X = 51;
		private const int CHRAT_2_Y = 5;
		private const int CHRAT_3_HIGHT = 95;
		private const int CHRAT_3_WIDTH = 31;
		private const int CHRAT_3_LEFT_X = 1;
		private const int CHRAT_3_MIDLE_X = 34;
		private const int CHRAT_3_RIGHT_X = 67;
		private const int CHRAT_3_Y = 5;
		/// <summary>
		/// The 4- and 6-area layouts use two rows of height 44 at Y 6 and Y 56, so the first row
		/// ends at 50.
		/// </summary>
		private const int CHRAT_4_HIGHT = 44;
		private const int CHRAT_4_WIDTH = 47;
		private const int CHRAT_4_LEFT_X = 1;
		private const int CHRAT_4_RIGHT_X = 51;
		private const int CHRAT_4_LOWER_Y = 6;
		private const int CHRAT_4_UPER_Y = 56;
		private const int CHRAT_6_HIGHT = 44;
		private const int CHRAT_6_WIDTH = 31;
		private const int CHRAT_6_LEFT_X = 1;
		private const int CHRAT_6_MIDLE_X = 34;
		private const int CHRAT_6_RIGHT_X = 67;
		private const int CHRAT_6_LOWER_Y = 6;
		private const int CHRAT_6_UPER_Y = 56;
		private const int CHRAT_TOPOLOGY_HEIGHT = 25;
		private const int CHRAT_TOPOLOGY_WIDTH = 72;
		private const double CHRAT_TOPOLOGY_WIDTH_PRCTS = 0.72;
		private const int CHRAT_TOPOLOGY_Y_SPACE_BETWEEN_GRAPHS = 10;
		private const int CHRAT_TOPOLOGY_X = 1;
		private const int CHRAT_1_TOPOLOGY_Y = 5;
		private const int CHRAT_2_TOPOLOGY_Y = 40;
		private const int CHRAT_3_TOPOLOGY_Y = 75;
		/// <summary>
		/// These are fractions of the chart's pixel width, used only to size titles. CHART_n_WIDTH
		/// matches the 97/47/31 column widths above, and TITLE_WIDTH lets a title use 85% of its
		/// column.
		/// </summary>
		private const double TITLE_WIDTH = 0.85;
		private const double CHART_1_WIDTH = 0.97;
		private const double CHART_2_WIDTH = 0.47;
		private const double CHART_3_WIDTH = 0.31;
		/// <summary>
		/// Holds one rectangle per area, in the order the areas are added.
		/// </summary>
		private readonly RectangleF[] _chartRects;
		private readonly int _chartsNumber;
		private readonly Chart _chart;
		private readonly string _graphsOrigin;

		public ChartAreaPlacer(int chartsNumber, Chart chart)
		{
			_logger.Entry("ChartAreaPlacer Ctor");

			_logger.Debug("Chart number is: " + chartsNumber);
			_chartsNumber = chartsNumber;
			_chart = chart;
			_chartRects = new RectangleF[_chartsNumber];
			// Fixed to "Online", so GenereateTitle always sizes titles from the column width.
			_graphsOrigin = "Online";

			// Counts of 5, or above 6, take the default branch. It fills only the first four
			// slots, as a 2x2 grid with the row order reversed from case 4, and leaves any later
			// slots as empty rectangles. A negative count throws at the array creation above.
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
					_chartRects[0] = new RectangleF(CHRAT_4_LEFT_X, CHRAT_4_LOWER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
					_chartRects[1] = new RectangleF(CHRAT_4_RIGHT_X, CHRAT_4_LOWER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
					_chartRects[2] = new RectangleF(CHRAT_4_LEFT_X, CHRAT_4_UPER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
					_chartRects[3] = new RectangleF(CHRAT_4_RIGHT_X, CHRAT_4_UPER_Y, CHRAT_4_WIDTH, CHRAT_4_HIGHT);
					break;
				case 6:
					_chartRects[0] = new RectangleF(CHRAT_6_LEFT_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
					_chartRects[1] = new RectangleF(CHRAT_6_MIDLE_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
					_chartRects[2] = new RectangleF(CHRAT_6_RIGHT_X, CHRAT_6_LOWER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
					_chartRects[3] = new RectangleF(CHRAT_6_LEFT_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
					_chartRects[4] = new RectangleF(CHRAT_6_MIDLE_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
					_chartRects[5] = new RectangleF(CHRAT_6_RIGHT_X, CHRAT_6_UPER_Y, CHRAT_6_WIDTH, CHRAT_6_HIGHT);
					break;
				// With zero areas the array is empty, so any AddChartArea call fails at the index
				// lookup.
				case 0:
					break;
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
		/// Example: the third area added makes the count 3, so the index is 2. The area gets
		/// _chartRects[2], and the new title (also index 2) docks to the area named "2". Areas
		/// therefore need names equal to their zero-based position. Adding more areas than the
		/// constructor's count throws after the area has already been added.
		/// </summary>
		public void AddChartArea(ChartArea chartArea, string chartTitle)
		{
			_logger.Entry("AddChartArea");
			
			_chart.ChartAreas.Add(chartArea);
			int index = _chart.ChartAreas.Count - 1;
			RectangleF rectF = _chartRects[index];
			chartArea.Position.FromRectangleF(rectF);
			
			// The title is added with empty text first so that its default Font exists and can be
			// used to measure the trimmed text.
			_chart.Titles.Add("");
			string text = GenereateTitle(chartTitle, _chart.Titles[index].Font);
			_chart.Titles[index].Text = text;
			_chart.Titles[index].Alignment = ContentAlignment.TopLeft;
			_chart.Titles[index].Docking = Docking.Top;
			_chart.Titles[index].DockInsideChartArea = false;
			_chart.Titles[index].DockToChartArea = index.ToString();
			_chart.Titles[index].DockOffset = 0;
			_logger.Exit("AddChartArea");
		}

		/// <summary>
		/// Removes one character at a time from the end and appends "...", measuring again after
		/// each step. The loop stops once the width fits or no characters remain. At zero
		/// characters the result is "..." even if that is still too wide. Null text becomes "".
		/// </summary>
		private string Calculate(Graphics graphics, string text, Font font, double width)
		{
			// Ensure we have something
			text = text ?? "";

			// Get the length of the string
			int len = text.Length;

			// Measure the size, width of the string
			SizeF size = graphics.MeasureString(text, font);

			// If it's too big, start iterating
			string result = text;
			while (width < size.Width && len > 0)
			{
				// Make shorter
				result = text.Substring(0, --len) + "...";

				// Measure again
				size = graphics.MeasureString(result, font);
			}

			return result;
		}
		
		/// <summary>
		/// Picks the column share by divisibility: 3 and 6 give 0.31, 2 and 4 give 0.47, and other
		/// counts give 0.97. Zero also gives 0.31. Example: 4 areas on an 800-pixel chart give
		/// 0.47×800 = 376 pixels.
		/// </summary>
		private double CalculatChartAreaWidth(Chart chart)
		{
			if (_chartsNumber%3 == 0)
			{
				return (CHART_3_WIDTH)*chart.Width.Value;
			}
			if (_chartsNumber%2 == 0)
			{
				return (CHART_2_WIDTH)*chart.Width.Value;
			}
			return (CHART_1_WIDTH)*chart.Width.Value;
		}

		/// <summary>
		/// The 1x1 bitmap exists only to get a Graphics for MeasureString. The using blocks dispose
		/// both the bitmap and the Graphics.
		/// </summary>
		private string GenereateTitle(string actualTitle, Font font)
		{
			// Create a graphics object to measure the text's width and height.
			using (Bitmap newBitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(newBitmap))
			{
				// Continuing the example, the title limit is 0.85×376 = 319.6 pixels.
				double dChartTitleSize = string.Compare(_graphsOrigin, "Online") == 0 ? TITLE_WIDTH*CalculatChartAreaWidth(_chart) : 0.612 * _chart.Width.Value;
				// Calculated trimmed text
				return Calculate(graphics, actualTitle, font, dChartTitleSize);
			}
		}
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (ChartAreaPlacer));
	}
}
