/*
 * Turns a range text into a start and an end relative to today, and renders as a select element
 * whose options carry range names. The select's name is the control's UniqueID, so the chosen
 * option is posted under the key that LoadPostData reads and stores in DateRangeType. StartDate
 * and EndDate parse DateRangeType again each time they are read, so their values follow the
 * current day.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>The ranges the picker offers; a custom range is written "yyyy-MM-dd..yyyy-MM-dd".</summary>
	public enum DateRangePickerType
	{
		All,
		Today,
		Yesterday,
		LastWeek,
		LastMonth,
		LastYear,
		Custom
	}

	/// <summary>
	/// Picks a date range: a drop-down of the ranges (posted under the control's UniqueID) whose value is a range's
	/// name or a custom range "yyyy-MM-dd..yyyy-MM-dd".
	/// </summary>
	public class DateRangePicker : WebControl, IPostBackDataHandler
	{
		private const string CustomSeparator = "..";

		public DateRangePicker() : base(HtmlTextWriterTag.Select) { }

		/// <summary>The range's text: a DateRangePickerType name or a custom range.</summary>
		public string DateRangeType
		{
			// When nothing is stored yet, the text "Today" is used, so a new picker covers today.
			get { return (string)ViewState["DateRangeType"] ?? DateRangePickerType.Today.ToString(); }
			set { ViewState["DateRangeType"] = value; }
		}

		public DateTime? StartDate
		{
			get
			{
				DateTime? start, end;
				ParseDateRangeText(DateRangeType, out start, out end);
				return start;
			}
		}

		public DateTime? EndDate
		{
			get
			{
				DateTime? start, end;
				ParseDateRangeText(DateRangeType, out start, out end);
				return end;
			}
		}

		/// <summary>The range's first and last moment from today; both null for All or a text that names no range.</summary>
		public static void ParseDateRangeText(string text, out DateTime? start, out DateTime? end)
		{
			start = end = null;
			var today = DateTime.Today;
			DateRangePickerType type;
			// The separator is checked before the name, so any text containing ".." is read as a
			// custom range and never as a range name.
			if (!string.IsNullOrEmpty(text) && text.Contains(CustomSeparator))
			{
				var parts = text.Split(new[] { CustomSeparator }, StringSplitOptions.None);
				DateTime from, to;
				if (DateTime.TryParseExact(parts[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out from))
					start = from;
				// Split on a text containing ".." gives at least two parts, and any parts after
				// the second are ignored. A side that does not parse leaves that bound null. A
				// parsed end day D becomes D plus one day minus one second, which is 23:59:59 on
				// D.
				if (DateTime.TryParseExact(parts[1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
					end = to.AddDays(1).AddSeconds(-1);
				return;
			}
			// "All" and "Custom" parse but match no case below, so both bounds stay null for them.
			if (!Enum.TryParse(text, out type))
				return;
			switch (type)
			{
				case DateRangePickerType.Today:
					start = today;
					// Midnight plus one day minus one second is 23:59:59, the last whole second of
					// today.
					end = today.AddDays(1).AddSeconds(-1);
					break;
				case DateRangePickerType.Yesterday:
					start = today.AddDays(-1);
					end = today.AddSeconds(-1);
					break;
				case DateRangePickerType.LastWeek:
					// These ranges run up to the end of today, so they include today. LastWeek
					// spans eight calendar days.
					start = today.AddDays(-7);
					end = today.AddDays(1).AddSeconds(-1);
					break;
				case DateRangePickerType.LastMonth:
					start = today.AddMonths(-1);
					end = today.AddDays(1).AddSeconds(-1);
					break;
				case DateRangePickerType.LastYear:
					start = today.AddYears(-1);
					end = today.AddDays(1).AddSeconds(-1);
					break;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Registering on every render makes the page call LoadPostData on the next postback.
			Page.RegisterRequiresPostBack(this);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			var current = DateRangeType;
			foreach (DateRangePickerType type in Enum.GetValues(typeof(DateRangePickerType)))
			{
				// The Custom option is rendered only when the current text is a custom range, and
				// its value is that text. Otherwise the option is skipped.
				var value = type == DateRangePickerType.Custom ? (current.Contains(CustomSeparator) ? current : null) : type.ToString();
				if (value == null)
					continue;
				writer.AddAttribute(HtmlTextWriterAttribute.Value, value);
				if (value == current)
					writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				// A custom option is shown as "from - to".
				writer.WriteEncodedText(type == DateRangePickerType.Custom ? value.Replace(CustomSeparator, " - ") : type.ToString());
				writer.RenderEndTag();
			}
		}

		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			var posted = postCollection[postDataKey];
			// The method returns false when nothing was posted or the value is unchanged.
			// RaisePostDataChangedEvent is empty, so a true result raises nothing.
			if (posted == null || posted == DateRangeType)
				return false;
			DateRangeType = posted;
			return true;
		}

		public void RaisePostDataChangedEvent() { }
	}
}
