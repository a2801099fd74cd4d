/*
 * Holds the data for a table of VusersStatesRow rows: column headers, per-column totals, the rows
 * themselves and a virtual item count. ToJSON writes them as one JSON object with those four keys
 * in that order.
 */
using IXVEVO.PC.Online.PresentationModel.Model;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public class RunStatusDataForClient
    {
        /// <summary>
        /// Public fields with empty defaults, so ToJSON on a new instance gives empty arrays and a
        /// count of 0.
        /// </summary>
        public List<string> ColumnHeaders = new List<string>();
        public List<int> ColumnTotals = new List<int>();
        public List<VusersStatesRow> DataSource = new List<VusersStatesRow>();
        public int VirtualItemCount = 0;

        /// <summary>
        /// Builds the JSON by hand; header strings are escaped as JSON string content.
        /// </summary>
        public string ToJSON()
        {
            var sb = new StringBuilder();
            sb.Append("{\"ColumnHeaders\":[");
            for (int i = 0; i < ColumnHeaders.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }
                sb.Append("\"");
                sb.Append(HttpUtility.JavaScriptStringEncode(ColumnHeaders[i]));
                sb.Append("\"");
            }

            sb.Append("],\"ColumnTotals\":[");
            for (int i = 0; i < ColumnTotals.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }
                sb.Append(ColumnTotals[i]);
            }

            sb.Append("],\"DataSource\":[");
            for (int i = 0; i < DataSource.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }

                // Each row supplies its own JSON text, which is inserted unchanged and so must
                // already be a valid JSON value.
                sb.Append( DataSource[i].ToJSON());
            }

            sb.Append("],\"VirtualItemCount\":");
            sb.Append(VirtualItemCount);
            sb.Append("}");

            return sb.ToString();
        }
    }
}
