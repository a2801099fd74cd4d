/*
 * Builds a date filter condition in txtCondition, either a named relative range or an operator
 * followed by a calendar date. Event handlers are attached in code on every Page_Load, while the
 * title, calendar settings and list items are set only on first load. Picking a date keeps any
 * operator already in the text, and picking an operator swaps it in place. OnPreRender clears
 * every selection before each render, so each later pick counts as a change. The FD query value
 * decides whether future ranges and future dates are offered.
 */
using System;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    /// <summary>
    /// Do not delete this class.
    /// It is using to filter by date/time range.
    /// </summary>
    public class SelectDateFilterCondition : iPCPage
    {
        /// <summary>
        /// Order matters to ConditionOperator, which returns the first of these found in the text.
        /// </summary>
        readonly string[] _operators = new[] { ">", "<", "=" };
        /// <summary>
        /// Each name must parse as a DateRangeType member, otherwise Enum.Parse in InitDateTypes
        /// throws.
        /// </summary>
        readonly string[] _dateTypes = new[] {"LastDay", "LastWeek", "LastMonth", "LastTwoMonths", "Today", "Tomorrow", "NextWeek", "NextMonth"};

        protected UpdatePanel UpdatePanel1;
        protected TextBox txtCondition;
        protected Button btnClear;
        protected RadCalendar calendar;
        protected RadListBox listBoxDateTypes;
        protected RadListBox listBoxOperators;
        protected Button btnCreateNewOK;
        protected Button btnCreateNewCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "SelectDateFilterCondition.aspx.js", ResolveUrl("~/PCWeb/Dialogs/SelectDateFilterCondition.aspx.js"));
            listBoxDateTypes.SelectedIndexChanged += ListBoxDateTypes_SelectedIndexChanged;
            listBoxOperators.SelectedIndexChanged += ListBoxOperators_SelectedIndexChanged;
            btnClear.Click += btnClear_Click;
            if (!IsPostBack)
            {
                Title = GetLocalResourceObject("PageTitle").ToString();
                calendar.FastNavigationSettings.DateIsOutOfRangeMessage = Translate("DateIsOutOfRangeMessage");
                UpdateCalendar();
                InitListBoxs();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClearSelections();
        }
       
        void btnClear_Click(object sender, EventArgs e)
        {
            txtCondition.Text = string.Empty;
            ClearSelections();
            btnCreateNewOK.Enabled = false;
        }

        void ClearSelections()
        {
            listBoxDateTypes.ClearSelection();
            listBoxOperators.ClearSelection();
            calendar.SelectedDates.Clear();
        }

        protected void SelectedDateChange(object sender, SelectedDatesEventArgs e)
        {
            // Uses the last selected date as a short date string, or "none" when nothing is
            // selected; with "<" already in the text, the result is "<" followed by that date.
            string date = e.SelectedDates.Count-1 >= 0 ? e.SelectedDates[e.SelectedDates.Count-1].Date.ToShortDateString() : "none";
            txtCondition.Text = ConditionOperator != null ?  string.Format("{0}{1}", ConditionOperator, date) : date;
            btnCreateNewOK.Enabled = true;
        }

        string ConditionOperator
        {get 
         {
             // Returns null when the text holds none of the operators, as with a range name such
             // as LastWeek.
             return _operators.Where(oper => txtCondition.Text.Contains(oper)).FirstOrDefault();
         }
        }

        void ListBoxOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            string op = ((RadListBox) sender).SelectedItem.Text;
            if (ConditionOperator != null)
            {
                string cond = txtCondition.Text;
                // OK stays enabled only if text other than the operator remains: ">" alone leaves
                // nothing and disables it, while ">" plus a date keeps it enabled.
                btnCreateNewOK.Enabled = !string.IsNullOrEmpty(cond.Replace(ConditionOperator, string.Empty));
                txtCondition.Text = txtCondition.Text.Replace(ConditionOperator, op);
            }
            else
            {
                // Without an operator, the whole text, including any range name, is replaced by
                // the operator, and OK waits for a date.
                txtCondition.Text = op;
                btnCreateNewOK.Enabled = false;
            }
        }


        void ListBoxDateTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the item's display text, which comes from resources, rather than the enum name
            // stored as its value.
            txtCondition.Text = ((RadListBox)sender).SelectedItem.Text;
            btnCreateNewOK.Enabled = true;
        }

        private void InitListBoxs()
        {
            InitDateTypes();
            InitOperators();
        }

        void InitDateTypes()
        {
            foreach (string type in _dateTypes)
            {
                DateRangeType t = (DateRangeType)Enum.Parse(typeof(DateRangeType), type);
                // NextWeek, NextMonth and Next28Days are added only when future dates are allowed.
                if (IsAllowFutureDates || (t != DateRangeType.Next28Days && t != DateRangeType.NextMonth && t != DateRangeType.NextWeek))
                {
                    listBoxDateTypes.Items.Add(new RadListBoxItem(DateRange.GetDateRangeTypeTextFromResource(t), type)); 
                }
            }
        }

        void InitOperators()
        {
            foreach (string type in _operators)
            {
                listBoxOperators.Items.Add(new RadListBoxItem(type));
            }
        }

        private void UpdateCalendar()
        {
            calendar.NavigationNextToolTip = GetLocalResourceObject("NavigationNextToolTip").ToString();
            calendar.FastNavigationNextToolTip = GetLocalResourceObject("FastNavigationNextToolTip").ToString();
            calendar.NavigationPrevToolTip = GetLocalResourceObject("NavigationPrevToolTip").ToString();
            calendar.FastNavigationPrevToolTip = GetLocalResourceObject("FastNavigationPrevToolTip").ToString();
            calendar.ShowRowHeaders = false;
            calendar.ShowColumnHeaders = false;
            // Without a true FD value, the calendar cannot go past today.
            if (!IsAllowFutureDates)
                calendar.RangeMaxDate = DateTime.Today;
        }
        bool IsAllowFutureDates
        {
            get
            {
                bool isAllowFuture;
                // bool.TryParse accepts "true" or "false" in any letter case; a missing or
                // unparseable FD leaves the result false.
                bool.TryParse(Request["FD"], out isAllowFuture);
                return isAllowFuture;
            }
        }
    }
}
