/*
 * Draws a load profile of virtual users over time into the Telerik chart on every pre-render,
 * rebuilding it from scratch each time. The user count comes from the parent page's toolbar
 * presenter, and a scale value stored in session under SCHEDULAR_STATE chooses both the ramp step
 * size and the interval between steps. Ramp-up points climb in steps, then the curve holds for the
 * parent's DurationInMinutes, then ramp-down points fall twice as fast. The session key must hold
 * a value before render, because both session readers call ToString on it.
 */
using System;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.DataBind;
using System.Web.UI;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.AgileTestDesigner
{
    public class SchedularGraph : UserControlBase
    {
        /// <summary>
        /// Session key whose value ("1" to "4") selects the ramp scale read by both session
        /// helpers.
        /// </summary>
        public const string SCHEDULAR_STATE = "SchedularState";

        protected RadHtmlChart SchedularChart;

        public int VuserNumber 
        {
            get 
            {
                return AgileTestDesignerParent.DLTPresenter.GetToolbarPresenter().GetVUsersNumber();
            }
        }

        private AgileTestDesigner AgileTestDesignerParent
        {
            get
            {
                return this.Parent.Page as AgileTestDesigner;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }




        protected override void OnPreRender(EventArgs e)
        {
           
            base.OnPreRender(e);
            if (!IsPostBack)
                UpdateChartSize();

            UpdateSchedularChart();
          
        }

        private void UpdateSchedularChart()
        {
    
          
            //Clean schedular chart
            SchedularChart.PlotArea.Series[0].Items.Clear();
            SchedularChart.PlotArea.XAxis.Items.Clear();
            SchedularChart.PlotArea.XAxis.TitleAppearance.Text = Translate("TitleXAxisTime");
            SchedularChart.PlotArea.Series[0].TooltipsAppearance.DataFormatString = Translate("TooltipDataFormat");
          
            int vusersRampUpPerTime = GetVusersRampUpFromSession();
            // Dividing by 60 puts the step on the same minute axis as DurationInMinutes, so 120
            // becomes 2, 60 becomes 1, 30 becomes 0.5 and scale "4" gives 0.
            decimal RampUpInterval =(decimal)(GetRampUpIntervalFromSession()/60.0);
            decimal currentX;
            currentX = 0;
            int i = 0;
            // With no users both loops are skipped and the chart stays empty.
            if (VuserNumber > 0)
            {
                //Ramp UP Part up to start point+duration
                while (i < VuserNumber)
                {

                    // Each step adds two points at the same x, before and after the increase, so
                    // the line draws a vertical riser followed by a flat run to the next x. For 25
                    // users on scale "2" (step 5, interval 1), the points are
                    // (0,0),(0,5),(1,5),(1,10) and so on up to (4,20),(4,25).
                    AddSeriesItemWithNewXAxisItem(Math.Round(currentX, 2), i);
                    // Math.Min clamps the last step so i lands exactly on VuserNumber; for 25
                    // users in steps of 10, i goes 0, 10, 20, 25.
                    i += Math.Min(vusersRampUpPerTime, VuserNumber - i);
                    AddSeriesItem(Math.Round(currentX, 2), i); 
                    currentX += RampUpInterval;


                }
        
                //Ramp Down Part after start point+duration
                currentX = currentX - RampUpInterval + AgileTestDesignerParent.DurationInMinutes; //Fix x value to be duration after last ramp up
                while (i > 0)
                {
                    AddSeriesItemWithNewXAxisItem(Math.Round(currentX, 2), i);
                    // Ramp-down removes twice the ramp-up step every half interval. In the
                    // example, from x = 4+D the count goes 25, 15, 5, 0 at 4+D, 4.5+D and 5+D.
                    i -= Math.Min(vusersRampUpPerTime*2, i);
                    AddSeriesItem(Math.Round(currentX, 2), i); 
                    currentX += RampUpInterval/2;
                    

                }
               
            }

        }

        /// <summary>
        /// Only the first point of each step adds an x-axis label, so each x value is labelled
        /// once.
        /// </summary>
        private void AddSeriesItemWithNewXAxisItem(decimal x, decimal y)
        {
            SchedularChart.PlotArea.Series[0].Items.Add(new SeriesItem(x, y));
            SchedularChart.PlotArea.XAxis.Items.Add(x.ToString());
        }

        private void AddSeriesItem(decimal x, decimal y)
        {
            SchedularChart.PlotArea.Series[0].Items.Add(new SeriesItem(x, y));
        }

       

        private void UpdateChartSize()
        {

        }

        public int GetVusersRampUpFromSession()
        {
            string scale = Session[SCHEDULAR_STATE].ToString();

            switch (scale)
            {
                // Fractions of the user count are truncated and floored at 1, which keeps the
                // ramp-up loop advancing. For example, 5 users on scale "1" gives 0.5, then 0,
                // then 1.
                case "1": return Math.Max((int)(VuserNumber * 0.1),1);
                case "2": return Math.Max((int)(VuserNumber * 0.2), 1);
                case "3": return Math.Max((int)(VuserNumber * 0.3), 1);
                // Scale "4" adds all users in one step with a zero interval, so ramp-up is a
                // single riser at x = 0.
                case "4": return VuserNumber;
                default: return Math.Max((int)(VuserNumber * 0.1), 1);

            }


        }

        public double GetRampUpIntervalFromSession()
        {
            string scale = Session[SCHEDULAR_STATE].ToString();

            switch (scale)
            {
                case "1": return 120;
                case "2": return 60;
                case "3": return 30;
                case "4": return 0; // Immediate 
                default: return 120;

            }


        }
    }
}
