using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>
	/// A grid view with a filter box above each bound column. The Filter link posts back "Filter$" (__EVENTTARGET = the
	/// grid's UniqueID, the boxes as "UniqueID$filter$DataField"): the grid keeps the texts, shows the rows of its data
	/// source whose columns contain them (a row filter on the data view), goes back to its first page and raises
	/// ItemFiltered. An ObjectDataSource whose type is the page's gets the page itself to call its select method on.
	/// </summary>
	public class FilteredGridView : GridView
	{
		private const string FilterCommand = "Filter";

		public event EventHandler ItemFiltered;

		/// <summary>The filter texts by data field.</summary>
		public Dictionary<string, string> Filters
		{
			get
			{
				var filters = ViewState["Filters"] as Dictionary<string, string>;
				if (filters == null)
					ViewState["Filters"] = filters = new Dictionary<string, string>();
				return filters;
			}
		}

		private IEnumerable<BoundField> FilterColumns
		{
			get { return Columns.OfType<BoundField>().Where(c => c.Visible && !string.IsNullOrEmpty(c.DataField)); }
		}

		private ObjectDataSource ObjectSource
		{
			get { return string.IsNullOrEmpty(DataSourceID) ? null : NamingContainer.FindControl(DataSourceID) as ObjectDataSource; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			var source = ObjectSource;
			if (source != null)
				source.ObjectCreating += (sender, args) =>
				{
					for (var type = Page.GetType(); type != null; type = type.BaseType)
						if (type.FullName == source.TypeName)
							args.ObjectInstance = Page;
				};
		}

		/// <summary>The rows' view narrowed to the filter texts. A select method that returns null (no rows) comes from the
		/// data source as one null item: the grid shows as empty.</summary>
		protected override void PerformDataBinding(IEnumerable data)
		{
			var view = data as DataView;
			if (view != null)
				view.RowFilter = string.Join(" AND ", Filters.Where(f => !string.IsNullOrEmpty(f.Value))
					.Select(f => string.Format("Convert([{0}], 'System.String') LIKE '%{1}%'", f.Key.Replace("]", "\\]"), Escape(f.Value))));
			var items = data as ICollection;
			base.PerformDataBinding(items != null && items.Count == 1 && items.Cast<object>().Single() == null ? null : data);
		}

		/// <summary>The text as a LIKE pattern's literal.</summary>
		private static string Escape(string text)
		{
			return string.Concat(text.Select(c => c == '\'' ? "''" : c == '*' || c == '%' || c == '[' || c == ']' ? "[" + c + "]" : c.ToString()));
		}

		protected override void RaisePostBackEvent(string eventArgument)
		{
			if (eventArgument == null || !eventArgument.StartsWith(FilterCommand + "$"))
			{
				base.RaisePostBackEvent(eventArgument);
				return;
			}
			foreach (var column in FilterColumns)
				Filters[column.DataField] = (Page.Request.Form[UniqueID + "$filter$" + column.DataField] ?? "").Trim();
			PageIndex = 0;
			SelectedIndex = -1;
			RequiresDataBinding = true;
			if (ItemFiltered != null)
				ItemFiltered(this, EventArgs.Empty);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "GridFilter");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			foreach (var column in FilterColumns)
			{
				string text;
				Filters.TryGetValue(column.DataField, out text);
				writer.Write("{0} <input type=\"text\" name=\"{1}\" value=\"{2}\" /> ", HttpUtility.HtmlEncode(column.HeaderText),
					HttpUtility.HtmlAttributeEncode(UniqueID + "$filter$" + column.DataField), HttpUtility.HtmlAttributeEncode(text ?? ""));
			}
			writer.Write("<a href=\"{0}\">Filter</a>", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, FilterCommand + "$", true)));
			writer.RenderEndTag();
			base.Render(writer);
		}
	}
}
