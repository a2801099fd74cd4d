using IXVEVO.PC.Trending.Presentation;
using System;


namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class CandlestickViewControl : TrendingUserControlBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The points are filled before the series type is switched to candlestick. Each point
            // carries four Y values, with index 0 high, 1 low, 2 open and 3 close.
            FillData();

            //***************************************************
            //*** Select chart type as candlestick ***
            //***************************************************
            this.Chart1.Series["Price"].Type = (Dundas.Charting.WebControl.SeriesChartType)Enum.Parse(typeof(Dundas.Charting.WebControl.SeriesChartType), "CandleStick", true);

            // Candle body width as a fraction of the X spacing between points.
            this.Chart1.Series["Price"]["PointWidth"] = "0.8";
        }

        // Random generata number to populate sampel chart
        private void FillData()
        {

            System.Random random = new System.Random();
            int points = 10;
            double high = random.NextDouble() * 40;
            // This keeps the first high at 1 or more. For example, 0.3 becomes 1.3.
            if (high < 1)
            {
                high++;
            }
            // Each subtraction takes off less than 1, so open ≤ high and low ≤ open. Close is drawn
            // between open and high.
            double open = high - random.NextDouble();
            double low = open - random.NextDouble();
            double close = random.NextDouble() * (high - open) + open;

            // The first point is added with its high as Y value 0. The other three Y values are
            // set by index afterwards.
            this.Chart1.Series["Price"].Points.AddXY(DateTime.Parse("1/2/2002"), high);
            this.Chart1.Series["Price"].Points[0].YValues[1] = low;
            this.Chart1.Series["Price"].Points[0].YValues[2] = open;
            this.Chart1.Series["Price"].Points[0].YValues[3] = close;

            // This adds 10 more points after the first, giving 11 candles in total.
            for (int index = 1; index <= points; index++)
            {
                // Rise price
                high = this.Chart1.Series["Price"].Points[index - 1].YValues[3] + random.NextDouble();
                open = high - random.NextDouble();
                low = open - random.NextDouble();
                close = random.NextDouble() * (high - open) + open;

                // Open is capped at the previous close, so a candle never opens above where the
                // last one closed.
                if (open > this.Chart1.Series["Price"].Points[index - 1].YValues[3])
                {
                    open = this.Chart1.Series["Price"].Points[index - 1].YValues[3];
                    low = Math.Min(low, open);
                }

                this.Chart1.Series["Price"].Points.AddXY(index, high);
                // The X value passed to AddXY is replaced, giving each point an X one step after
                // its predecessor, counting from the first point's date.
                this.Chart1.Series["Price"].Points[index].XValue = this.Chart1.Series["Price"].Points[index - 1].XValue + 1;
                this.Chart1.Series["Price"].Points[index].YValues[1] = low;
                this.Chart1.Series["Price"].Points[index].YValues[2] = open;
                this.Chart1.Series["Price"].Points[index].YValues[3] = close;
            }

        }
    }
}
