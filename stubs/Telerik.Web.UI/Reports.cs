// Stand-in additions for the cloud usage reports: grid column groups (a group's header is rendered above its columns'
// headers and exported before them), the CSV export's other name, sort expressions by index, and the HTML chart's title,
// legend, column series and data binding (the chart still renders its series' points as a table, labelled by the x-axis
// items; a bound series takes its points from the DataFieldY of each data item).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public partial class GridColumnGroup
	{
		public string Name { get; set; }
		public string HeaderText { get; set; }
		public TableItemStyle HeaderStyle { get; } = new TableItemStyle();
	}

	public partial class GridColumnGroupCollection : List<GridColumnGroup> { }

	public partial class GridTableView
	{
		private GridColumnGroupCollection _columnGroups;

		public GridColumnGroupCollection ColumnGroups
		{
			get { return _columnGroups ?? (_columnGroups = new GridColumnGroupCollection()); }
		}

		public string[] ClientDataKeyNames { get; set; }

		public void ExportToCSV()
		{
			OwnerGrid.Export(RadGrid.ExportToCsvCommandName);
		}
	}

	public partial class GridBoundColumn
	{
		/// <summary>The column group whose header stands above the column's.</summary>
		public string ColumnGroupName { get; set; }
		public string EmptyDataText { get; set; }
		public TableItemStyle FooterStyle { get; } = new TableItemStyle();
	}

	public partial class GridColumnCollection
	{
		public GridColumn FindByDataField(string dataField)
		{
			return this.OfType<GridBoundColumn>().FirstOrDefault(c => c.DataField == dataField);
		}
	}

	public partial class GridSortExpressionCollection
	{
		public GridSortExpression this[int index]
		{
			get { return new GridSortExpression { FieldName = _grid.CurrentSortField, SortOrder = _grid.CurrentSortOrder }; }
		}
	}

	public partial class RadGrid
	{
		internal string CurrentSortField
		{
			get { return SortField; }
		}

		internal GridSortOrder CurrentSortOrder
		{
			get { return SortOrder; }
		}
	}

	public partial class TooltipsAppearance
	{
		public string ClientTemplate { get; set; }
	}

	public partial class LabelsAppearance
	{
		public bool Visible { get; set; } = true;
	}

	public partial class ColumnSeries : SeriesBase
	{
		public bool Stacked { get; set; }
		public string DataFieldY { get; set; }
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public LabelsAppearance LabelsAppearance { get; } = new LabelsAppearance();
	}

	public partial class ChartTitle
	{
		public string Text { get; set; }
	}

	public partial class LegendAppearance
	{
		public bool Visible { get; set; } = true;
	}

	public partial class ChartLegend
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public LegendAppearance Appearance { get; } = new LegendAppearance();
	}

	public partial class Axis
	{
		/// <summary>The data items' field whose values label the axis when the chart is bound.</summary>
		public string DataLabelsField { get; set; }
	}

	public partial class RadHtmlChart
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ChartTitle ChartTitle { get; } = new ChartTitle();
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ChartLegend Legend { get; } = new ChartLegend();
		public object DataSource { get; set; }

		/// <summary>Fills each column series that names a DataFieldY, and the x-axis labels, from the data source's items.</summary>
		public override void DataBind()
		{
			base.DataBind();
			var items = (DataSource as IEnumerable ?? new object[0]).Cast<object>().ToList();
			foreach (var series in PlotArea.Series.OfType<ColumnSeries>().Where(s => !string.IsNullOrEmpty(s.DataFieldY)))
			{
				series.Items.Clear();
				foreach (var item in items)
					series.Items.Add(new SeriesItem(System.Convert.ToDecimal(DataBinder.Eval(item, series.DataFieldY))));
			}
			if (!string.IsNullOrEmpty(PlotArea.XAxis.DataLabelsField))
			{
				PlotArea.XAxis.Items.Clear();
				foreach (var item in items)
					PlotArea.XAxis.Items.Add(System.Convert.ToString(DataBinder.Eval(item, PlotArea.XAxis.DataLabelsField)));
			}
		}
	}
}

namespace Telerik.Web.UI
{
	public partial class RadGrid
	{
		/// <summary>The header of the column's group above the column's own header ("" for a column of no group).</summary>
		private static string GroupHeaderHtml(GridColumn column)
		{
			var group = GroupHeader(column);
			return group == null ? "" : System.Web.HttpUtility.HtmlEncode(group) + "<br />";
		}

		/// <summary>The header of the column's group (null for a column of no group).</summary>
		private static string GroupHeader(GridColumn column)
		{
			var bound = column as GridBoundColumn;
			if (bound == null || string.IsNullOrEmpty(bound.ColumnGroupName))
				return null;
			var group = bound.OwnerTableView.ColumnGroups.FirstOrDefault(g => g.Name == bound.ColumnGroupName);
			return group == null ? bound.ColumnGroupName : group.HeaderText;
		}

		/// <summary>The column's header as an export writes it: its group's header before its own.</summary>
		private static string ExportHeader(GridColumn column)
		{
			var group = GroupHeader(column);
			return group == null ? column.HeaderText ?? "" : group + " " + column.HeaderText;
		}
	}
}
