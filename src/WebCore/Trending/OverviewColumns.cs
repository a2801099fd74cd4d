using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
	/// <summary>The report page's toolbar items, in the order its markup gives them.</summary>
	public enum ReportToolbarButton
	{
		Back,
		Refresh,
		ActiveTab,
		EditLayout,
		Threshold,
		CustomMeasurements,
		ExportToPDF,
		Help
	}

	/// <summary>The buttons of the report page's edit-layout drop-down, in the order its markup gives them.</summary>
	public enum ReportEditButton
	{
		ManuallyButton,
		OneItemInEachRowButton,
		TwoItemsInEachRowButton
	}
}

namespace IXVEVO.PC.Trending.Presentation
{
	/// <summary>The overview's columns in their three groups, each with its caption "long|short".</summary>
	public static class TrendOverviewColumnsBuilder
	{
		public static Dictionary<TrendOverviewColumn, string> CreateGeneralColumns()
		{
			return new Dictionary<TrendOverviewColumn, string>
			{
				{ TrendOverviewColumn.PROJECT_NAME, "Project|Project" },
				{ TrendOverviewColumn.LOAD_TEST_NAME, "Load test|Test" },
				{ TrendOverviewColumn.RUN_ID, "Run ID|Run" },
				{ TrendOverviewColumn.RUN_DATE, "Run date|Date" },
				{ TrendOverviewColumn.RUN_BY, "Run by|User" },
				{ TrendOverviewColumn.VUSERS, "Maximum Vusers|Vusers" },
				{ TrendOverviewColumn.DURATION, "Duration (minutes)|Duration" },
				{ TrendOverviewColumn.TIME_RANGE, "Trended time range|Range" },
				{ TrendOverviewColumn.TRENDED, "Trended|Trended" },
				{ TrendOverviewColumn.BUILD_NUMBER, "Test version|Version" }
			};
		}

		public static Dictionary<TrendOverviewColumn, string> CreateWorkloadColumns()
		{
			return new Dictionary<TrendOverviewColumn, string>
			{
				{ TrendOverviewColumn.RT_AVG, "Average response time (sec)|Avg RT" },
				{ TrendOverviewColumn.RT_MEDIAN, "Median response time (sec)|Median RT" },
				{ TrendOverviewColumn.RT_MIN, "Minimum response time (sec)|Min RT" },
				{ TrendOverviewColumn.RT_MAX, "Maximum response time (sec)|Max RT" },
				{ TrendOverviewColumn.RT_P80, "80th percentile response time (sec)|80% RT" },
				{ TrendOverviewColumn.RT_P90, "90th percentile response time (sec)|90% RT" },
				{ TrendOverviewColumn.RT_P95, "95th percentile response time (sec)|95% RT" },
				{ TrendOverviewColumn.RT_P99, "99th percentile response time (sec)|99% RT" }
			};
		}

		public static Dictionary<TrendOverviewColumn, string> CreatePerformanceColumns()
		{
			return new Dictionary<TrendOverviewColumn, string>
			{
				{ TrendOverviewColumn.TOTAL_TRANSACTIONS, "Total transactions|Transactions" },
				{ TrendOverviewColumn.TRANS_PER_SECOND, "Transactions per second|TPS" },
				{ TrendOverviewColumn.TOTAL_HITS_COUNT, "Total hits|Hits" },
				{ TrendOverviewColumn.TOTAL_HITS_KB, "Total throughput (KB)|KB" },
				{ TrendOverviewColumn.ERRORS_COUNT, "Errors|Errors" }
			};
		}

		/// <summary>The caption's long part.</summary>
		public static string FullCaption(string value)
		{
			return string.IsNullOrEmpty(value) ? value : value.Split('|')[0];
		}

		/// <summary>The caption's short part.</summary>
		public static string ShorterCaption(string value)
		{
			return string.IsNullOrEmpty(value) ? value : value.Split('|').Last();
		}

		/// <summary>The column's caption in whichever group has it, or "".</summary>
		public static string Caption(TrendOverviewColumn column)
		{
			string caption;
			if (CreateGeneralColumns().TryGetValue(column, out caption) || CreateWorkloadColumns().TryGetValue(column, out caption) || CreatePerformanceColumns().TryGetValue(column, out caption))
				return caption;
			return string.Empty;
		}
	}

	/// <summary>The page-size chooser of a table view's grid pager.</summary>
	public static class GridPagerHelper
	{
		public static void CreateCustomPager(TrendWebPart webPart, RadGrid grid, GridPagerItem pager, string placeHolderId, bool isFirst)
		{
			if (pager.Cells.Count == 0)
				return;
			// A change posts the size through the view's page-size button beside the grid.
			System.Web.UI.Control button = grid.NamingContainer.FindControl("btnPageSizeChange");
			pager.Cells[pager.Cells.Count - 1].Controls.Add(new System.Web.UI.LiteralControl(string.Format(
				"<span id=\"{0}_{1}\">Page size: <input type=\"text\" name=\"hidSize\" size=\"3\" value=\"{2}\" onchange=\"document.getElementById('{3}').click();\" /></span>", grid.ClientID, placeHolderId, grid.PageSize, button.ClientID)));
		}

		/// <summary>Keeps the size the user chose with the view; false when it is no number or no change.</summary>
		public static bool ChangeGridPageSize(TrendWebPart webPart, RadGrid grid, string size)
		{
			int pageSize;
			if (!int.TryParse(size, out pageSize) || pageSize <= 0 || pageSize == grid.PageSize)
				return false;
			webPart.RowsInGrid = pageSize;
			grid.PageSize = pageSize;
			return true;
		}
	}

	public static partial class TrendingExtensions
	{
		/// <summary>The distinct rows of the table's columns.</summary>
		public static DataTable SelectDistinct(this DataHelper helper, DataTable table, string[] columns)
		{
			return table.DefaultView.ToTable(true, columns);
		}
	}
}
