using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.LT.Model.DataProcessor;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>
	/// Chooses what an SLA recalculation covers: the whole run, or the minutes SLAStartTime..SLAEndTime from the
	/// run's start, which must lie within RunStartTime..RunEndTime.
	/// </summary>
	public class SLACalculationCtrl : CompositeControl
	{
		private RadioButton _wholeRun;
		private RadioButton _timeRange;
		private TextBox _start;
		private TextBox _end;

		public int RunStartTime
		{
			get { return (int)(ViewState["RunStartTime"] ?? 0); }
			set { ViewState["RunStartTime"] = value; }
		}

		public int RunEndTime
		{
			get { return (int)(ViewState["RunEndTime"] ?? 0); }
			set { ViewState["RunEndTime"] = value; }
		}

		/// <summary>The run's result statistics, when it has any.</summary>
		public ResultStatistics ResStatistics { get; set; }

		public bool WholeRunDuration
		{
			get { EnsureChildControls(); return !_timeRange.Checked; }
		}

		public int SLAStartTime
		{
			get { return Minutes(_start); }
		}

		public int SLAEndTime
		{
			get { return Minutes(_end); }
		}

		/// <summary>True for the whole run, or for a range of whole minutes inside the run that ends after it starts.</summary>
		public bool IsValid
		{
			get
			{
				if (WholeRunDuration)
					return true;
				int start, end;
				return int.TryParse(_start.Text, out start) && int.TryParse(_end.Text, out end)
					&& start >= RunStartTime && end <= RunEndTime && start < end;
			}
		}

		private int Minutes(TextBox box)
		{
			EnsureChildControls();
			int minutes;
			return int.TryParse(box.Text, out minutes) ? minutes : -1;
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			_wholeRun = new RadioButton { ID = "rbWholeRun", GroupName = "SLARange", Checked = true, Text = "Whole run" };
			_timeRange = new RadioButton { ID = "rbTimeRange", GroupName = "SLARange", Text = "From minute" };
			_start = new TextBox { ID = "txtStartTime", Columns = 5 };
			_end = new TextBox { ID = "txtEndTime", Columns = 5 };
			Controls.Add(_wholeRun);
			Controls.Add(new LiteralControl("<br />"));
			Controls.Add(_timeRange);
			Controls.Add(new LiteralControl(" "));
			Controls.Add(_start);
			Controls.Add(new LiteralControl(" to minute "));
			Controls.Add(_end);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			_wholeRun.Text = string.Format("Whole run ({0} - {1} minutes)", RunStartTime, RunEndTime);
			base.RenderContents(writer);
		}
	}
}
