using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.WebControls;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.Presentation.Layout
{
	/// <summary>What the dashboard sets on a view it adds.</summary>
	public interface IBasePCItem
	{
		FilterMode FilterMode { get; set; }
		DateRangeType FilterDateType { get; set; }
		string CustomValue { get; set; }
	}

	/// <summary>
	/// A view of the dashboard: a web part that shows the control of its item type's view (PCWebItem),
	/// and keeps the view's filters, date range, columns and grid settings with the user's layout.
	/// </summary>
	public class BasePCItem : BaseWebPart, IBasePCItem
	{
		public BasePCItem()
		{
			Filters = new Dictionary<string, string>();
			SelectedColumns = new List<string>();
			FilterCustomDateFrom = DateTime.MinValue;
			FilterCustomDateTo = DateTime.MinValue;
		}

		[Personalizable]
		public ItemType ItemType { get; set; }

		public int ItemTypeID
		{
			get { return (int)ItemType; }
		}

		[Personalizable]
		public IDictionary<string, string> Filters { get; set; }

		[Personalizable]
		public FilterMode FilterMode { get; set; }

		[Personalizable]
		public DateRangeType FilterDateType { get; set; }

		[Personalizable]
		public DateTime? FilterCustomDateFrom { get; set; }

		[Personalizable]
		public DateTime? FilterCustomDateTo { get; set; }

		[Personalizable]
		public string CustomValue { get; set; }

		[Personalizable]
		public ICollection<string> SelectedColumns { get; set; }

		[Personalizable]
		public string GridSettings { get; set; }

		[Personalizable]
		public new bool Hidden { get; set; }

		[Personalizable]
		public string ZoneInLayout { get; set; }

		[Personalizable]
		public string SubTitle { get; set; }

		public bool HideDateFilter { get; set; }

		/// <summary>The view's name (its title).</summary>
		public string Name
		{
			get { return Title; }
		}

		private Action _onRefreshHandler;

		/// <summary>Refreshes the view; the dashboard sets it from the presenter, which gives it until then.</summary>
		public Action OnRefreshHandler
		{
			get { return _onRefreshHandler ?? IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenter.GetRefreshMethod(ItemType); }
			set { _onRefreshHandler = value; }
		}

		/// <summary>Tells the view's selection that the view goes.</summary>
		public void OnDeleteHandler()
		{
			if (OnRefreshHandler != null)
				OnRefreshHandler();
		}

		/// <summary>Called by a filter panel when the view's filters change.</summary>
		public Action<Filter, IDictionary<string, string>> SetFilterHandler { get; set; }

		/// <summary>The view's definition, or null when its item type has none.</summary>
		public PCWebItem PCWebItem
		{
			get
			{
				PCWebItem item;
				return new PCWebItemHelper().PCWebItems.TryGetValue(ItemTypeID.ToString(), out item) ? item : null;
			}
		}

		/// <summary>Shows the columns that the view's definition marks as default, or all of them when none is marked.</summary>
		public void SetDefaults(ItemType itemType)
		{
			ItemType = itemType;
			var item = PCWebItem;
			if (item == null)
				return;
			SelectedColumns = item.Columns.Where(c => c.Value.IsDefault).Select(c => c.Key).ToList();
			if (SelectedColumns.Count == 0)
				SelectedColumns = item.Columns.Keys.ToList();
		}

		/// <summary>Keeps the columns of the item type's view that can't be hidden among the shown ones.</summary>
		public void UpdateNotRemovableColumns(ItemType itemType)
		{
			PCWebItem item;
			if (!new PCWebItemHelper().PCWebItems.TryGetValue(((int)itemType).ToString(), out item))
				return;
			foreach (var column in item.Columns.Where(c => c.Value.IsNotRemovable && !SelectedColumns.Contains(c.Key)))
				SelectedColumns.Add(column.Key);
		}


		public string GetSelectedColumnsJSON(Func<string, string> optionsMapper, IList<string> excluded)
		{
			return ColumnsJSON(SelectedColumns, optionsMapper, excluded);
		}

		public string GetAvailableColumnsJSON(Func<string, string> optionsMapper, IList<string> excluded)
		{
			var item = PCWebItem;
			return ColumnsJSON(item == null ? new List<string>() : item.Columns.Keys.ToList(), optionsMapper, excluded);
		}

		private string ColumnsJSON(IEnumerable<string> columns, Func<string, string> optionsMapper, IList<string> excluded)
		{
			var item = PCWebItem;
			return string.Join(",", columns.Where(c => !excluded.Contains(c)).Select(c => string.Format("{{key:{0},name:{1},options:{2}}}",
				JsonConvert.SerializeObject(c),
				JsonConvert.SerializeObject(item != null && item.Columns.ContainsKey(c) ? item.Columns[c].Name : c),
				JsonConvert.SerializeObject(optionsMapper(c)))));
		}

		/// <summary>The filters as "key=value" pairs joined by ';'.</summary>
		public string FiltersToString
		{
			get { return string.Join(";", Filters.Select(f => f.Key + "=" + f.Value)); }
		}

		protected override void OnInit(EventArgs e)
		{
			// The view's controls find their web part by its id (TreeGridViewControl.CurrentWebPart).
			if (!string.IsNullOrEmpty(WebPartID))
				ID = WebPartID;
			if (string.IsNullOrEmpty(Title) && PCWebItem != null)
				Title = PCWebItem.Name;
			base.OnInit(e);
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			var item = PCWebItem;
			if (item == null || string.IsNullOrEmpty(item.ControlPath))
				return;
			HostedControl = Page.LoadControl(item.ControlPath);
			HostedControl.ID = "View";
			Controls.Add(HostedControl);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (Hidden || AlwaysHidden)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			base.Render(writer);
		}
	}
}

namespace IXVEVO.PC.Web.UI.WebControls
{
	public partial class BaseWebPart
	{
		/// <summary>Back from full screen to the view's normal size.</summary>
		public void RestoreToNormalSize()
		{
			SetNormalSize();
		}
	}

	public partial class LayoutManagemnt
	{
		/// <summary>Two zones side by side: "&lt;prefix&gt;_A_Zone" in cell Vertical_Left and "&lt;prefix&gt;_C_Zone" in cell Vertical_Right.</summary>
		public Table GetVerticalLayout(string prefix)
		{
			var table = new Table { ID = prefix + "_Layout", Width = Unit.Percentage(100) };
			var row = new TableRow { VerticalAlign = VerticalAlign.Top };
			row.Cells.Add(ZoneCell("Vertical_Left", prefix + "_A_Zone"));
			row.Cells.Add(ZoneCell("Vertical_Right", prefix + "_C_Zone"));
			table.Rows.Add(row);
			return table;
		}

		/// <summary>Two rows: a zone across the top ("&lt;prefix&gt;_A_Zone"), and two zones side by side under it.</summary>
		public Table GetTwoRowsVerticalLayout(string prefix)
		{
			var table = new Table { ID = prefix + "_Layout", Width = Unit.Percentage(100) };
			var top = new TableRow { VerticalAlign = VerticalAlign.Top };
			var cell = ZoneCell("TwoRows_Top", prefix + "_A_Zone");
			cell.ColumnSpan = 2;
			top.Cells.Add(cell);
			var bottom = new TableRow { VerticalAlign = VerticalAlign.Top };
			bottom.Cells.Add(ZoneCell("Vertical_Left", prefix + "_B_Zone"));
			bottom.Cells.Add(ZoneCell("Vertical_Right", prefix + "_C_Zone"));
			table.Rows.Add(top);
			table.Rows.Add(bottom);
			return table;
		}

		private static TableCell ZoneCell(string cellId, string zoneId)
		{
			var cell = new TableCell { ID = cellId, VerticalAlign = VerticalAlign.Top };
			cell.Controls.Add(new WebPartZone { ID = zoneId });
			return cell;
		}
	}
}
