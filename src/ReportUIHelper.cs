/*
 * Turns posted form or query values into a report filter. A daterange entry is parsed into
 * StartTime and EndTime, each passed through DateUtils.ToJavaDate, and every other entry is copied
 * under its own key.
 */
using System;
using IXVEVO.PC.Services.ReportingEx;
using System.Collections.Specialized;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.API.Common;

namespace IXVEVO.PC.Web.UI.UserSite
{
    public static class ReportUIHelper
    {
        public static IReportFilter BuildReportFilterObject(NameValueCollection data)
        {
            ReportFilter rf = new ReportFilter();
            DateTime? startTimeDate = null, endTimeDate = null;
            foreach (string key in data.Keys)
                if (key.Equals("daterange", StringComparison.OrdinalIgnoreCase))
                {
                    DateRangePicker.ParseDateRangeText(data[key], out startTimeDate, out endTimeDate);
                    // If the range text leaves a side unset, the start falls back to 1 Jan 1990
                    // and the end to 1 Jan 2050, so a parsed range always fills both bounds.
                    rf["StartTime"] = GetDate(startTimeDate, new DateTime(1990, 1, 1));
                    rf["EndTime"] = GetDate(endTimeDate, new DateTime(2050, 1, 1));
                }
                else
                    rf[key] = data[key];
            return rf;
        }

        /// <summary>
        /// Swaps null for the given default before conversion.
        /// </summary>
        private static string GetDate(DateTime? date, DateTime defaultVal)
        {
            DateTime val = defaultVal;
            if (date != null)
                val = date.Value;
            return DateUtils.ToJavaDate(val);

        }
    }
}
