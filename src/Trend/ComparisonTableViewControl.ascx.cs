/*
 * Renders a comparison table web part as a Telerik RadGrid. Each row is one measurement,
 * identified by Name and Type, and each value-type column holds a nested table with one cell per
 * published run. On load the control adds any missing measurement value definitions, works out
 * which value types the part's measurement groups use, rebuilds the grid's template columns and
 * rebinds. The DataBase property builds the DataTable once per load, comparing runs either to a
 * base run or to the previous run. Header links store the sort column and order on the part's
 * definition and save the tab. OnPreRender then sets the sort arrows and registers a client script
 * string that describes the part's modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.LT.Logger;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.RunDataManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Presentation.Layout;
using IXVEVO.PC.Trending.Presentation.View;
using IXVEVO.PC.Trending.Presentation.View.LineViewManagement;
using IXVEVO.PC.Web.UI.UserSite.Design.PAL;
using IXVEVO.PC.Web.UI.UserSite.Trend.WebParts;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using System.Collections.ObjectModel;
using System.Data;
using IXVEVO.PC.Trending.Business;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.Personalization;



namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
	public partial class ComparisonTableViewControl : TrendingUserControlBase
	{
        /// <summary>
        /// Kept for the life of this control instance. Each registerWebPartJSState call appends to
        /// this buffer and registers all of it.
        /// </summary>
        private readonly StringBuilder sbJScode = new StringBuilder();

        protected const int HEADER_HEIGHT = 59;
        protected const int ARROW_IMAGE_WIDTH = 11;
        /// <summary>
        /// Width in pixels of every header sort image created in GetNameTypeHeaderCell and
        /// GetHeaderCells.
        /// </summary>
        protected const int SORT_IMAGE_WIDTH = 9;
        protected const int FIXED_COLUMN_WIDTH = 180;
        protected const int TYPE_COLUMN_WIDTH = 90;
        protected const int NAME_COLUMN_WIDTH = 180;
        /// <summary>
        /// NameMaxChars chooses between these two limits according to the current UI culture.
        /// </summary>
        protected const int DEFAULT_NAME_CHARS = 32;
        protected const int JP_NAME_CHARS = 20;
        /// <summary>
        /// Column names of the DataTable. NAME_COLUMN is also the default sort column in
        /// NeedDataSource and InitSorting.
        /// </summary>
        private const string NAME_COLUMN = "Name";
        private const string TYPE_COLUMN = "Type";
        /// <summary>
        /// Positions of the Name and Type cells in a data row. ItemDataBound reads each label from
        /// Controls[1] of that cell.
        /// </summary>
        private const int TRANSACTION_CELL_INDEX = 2;
        private const int TYPE_CELL_INDEX = 3;
        /// <summary>
        /// SetPageSize divides the usable client height by this to get the full-screen page size.
        /// </summary>
        protected const int GRID_ROW_HEIGHT = 38;

        /// <summary>
        /// Filled only as a side effect of the DataBase getter, so it stays null until DataBase is
        /// first read. The order follows the declaration order of MsrValueType.
        /// </summary>
        private ICollection<MsrValueType> msrValueTypes;
        /// <summary>
        /// Set in Page_Load only when the part is in the active tab; otherwise it stays null.
        /// </summary>
        protected string refreshID;
        private ComparisonTableWebPart _wpObj;
        /// <summary>
        /// Cached table. Page_Load clears it so each request builds it again from the current
        /// definitions.
        /// </summary>
        private DataTable _dataBase;
        private bool? _isWebPartInActiveTab;
        private int? _viewWidth;
        private int? _viewHeight;
        /// <summary>
        /// Zero means the limit has not been computed yet.
        /// </summary>
        private int _nameMaxChars = 0;

        /// <summary>
        /// Loads the part from the Default page by this control's ID on first use. On every access
        /// it fills Definition from the report if it is still missing.
        /// </summary>
        public ComparisonTableWebPart WebPartObject {
			get {
				if (_wpObj == null) {
					_wpObj = ((Default)Page).LoadWebPart(ID) as ComparisonTableWebPart;
				}
				if (_wpObj.Definition == null) {
					_wpObj.Definition = ReportObject.GetReportWebPart(ID);
				}
				return _wpObj;
			}
		}

		private ComparisonMode WebPartMode {
			get {
				return WebPartObject.ComparisonMode;
			}
		}

		/// <summary>
		/// Builds the table on first read and caches it. If the definition has no measurements, a
		/// one-item placeholder list is used instead.
		/// </summary>
		private DataTable DataBase {
			get {
				if (_dataBase == null) {
					IList<MeasurementDefinition> measurements = null;
					if (WebPartObject.Definition != null) {
						measurements = WebPartObject.Definition.Measurements;
					}
					if (measurements == null) {
						measurements = new List<MeasurementDefinition>();
						measurements.Add(new MeasurementDefinition("TRT", "Msr1"));
					}
					msrValueTypes = new Collection<MsrValueType>();
					// The outer loop runs over the enum names and the inner loop over the groups,
					// so each value type is added once and in enum order, whatever order the
					// groups list them in.
					foreach (string msrValueType in Enum.GetNames(typeof(MsrValueType))) {
						foreach (GroupDefinition group in WebPartObject.Definition.MeasurementGroups) {
							MsrValueType mvt = (MsrValueType) Enum.Parse(typeof(MsrValueType), msrValueType);
							if (group.MsrValueTypes.Contains(mvt) && !msrValueTypes.Contains(mvt)) {
								msrValueTypes.Add(mvt);
							}
						}
					}
					// ComparisonMode.Base compares each run to the base run; any other mode builds
					// the compare-to-previous table.
					if (WebPartMode == ComparisonMode.Base) {
						_dataBase = TableViewManagement.CreateCompareToBaseTable(ReportObject,
							measurements, msrValueTypes, WebPartObject.IsColorTrends, WebPartObject.ComparisionDiffMode);
					}
					else {
						_dataBase = TableViewManagement.CreateCompareToPreviousTable(ReportObject,
							measurements, msrValueTypes, WebPartObject.IsColorTrends, WebPartObject.ComparisionDiffMode);
					}
				}
				return _dataBase;
			}
			set {
				_dataBase = value;
			}
		}

		/// <summary>
		/// Order matters here. AddAllRelevantReportMsrs runs before the cache is cleared, so
		/// measurements it adds reach the rebuilt table. AddGridColumns runs before the rebind so
		/// that bound items find their template columns. Exceptions are logged and swallowed, so a
		/// failure can leave the grid only partly set up.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
			try {
				_logger.Entry("Page_Load");
				AddAllRelevantReportMsrs();
				_dataBase = null;
				if (IsWebPartInActiveTab == true) {
					// Joins the web part manager's client ID, the part ID and this control's ID
					// with underscores.
					refreshID = string.Format("{0}_{1}_{2}", ((Default)Page).PageWebPartManager.ClientID, (WebPartObject).ID, ID);
					AddGridColumns();
					SetGridViewStyle();
					GridViewControl.Rebind();
					SetPageSize();
					// The script key includes the grid's client ID, so it is registered once per
					// grid. It passes the "_ctl00" element of the grid and this control's
					// "_viewPart" element to setLayout.
					ScriptManager.RegisterStartupScript(Page, GetType(), "register" + list.ClientID, string.Format("setLayout( $('#{0}_ctl00'), $('#{1}_viewPart') );", list.ClientID, this.ClientID), true);
				}
			} catch (Exception exc) {
				_logger.Error(exc);
			} finally {
				_logger.Exit("Page_Load");
			}
		}

		/// <summary>
		/// Runs after postback events such as link_Click, so the arrows and the empty-data message
		/// reflect the sort and data as updated. The script state is registered even when the part
		/// is not in the active tab.
		/// </summary>
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			try {
				_logger.Entry("OnPreRender");
				if (IsWebPartInActiveTab == true) {
					SetMessageSelectMsr();
					InitSorting();
					UpdateSortingArrows();
					// PageSize was already set by SetPageSize during Page_Load.
					GridViewControl.AddEmptyRows(GridViewControl.PageSize);
				}
				registerWebPartJSState();
			} catch (Exception exc) {
				_logger.Error(exc);
			} finally {
				_logger.Exit("OnPreRender");
			}
		}

		protected RadGrid GridViewControl {
			get {
				return list;
			}
		}

		/// <summary>
		/// Handlers attached in code do not persist across postbacks, so Page_Load wires them again
		/// on every request. It calls this method once per request, so no handler is attached
		/// twice.
		/// </summary>
		protected void SetGridViewStyle() {
			GridViewControl.PagerStyle.Mode = GridPagerMode.NumericPages;
			GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
			GridViewControl.ItemCreated += new GridItemEventHandler(GridViewControl_ItemCreated);
			GridViewControl.ItemDataBound += new GridItemEventHandler(GridViewControl_ItemDataBound);
			GridViewControl.AllowPaging = true;
			GridViewControl.PageIndexChanged += new GridPageChangedEventHandler (GridViewControl_PageIndexChanged);
            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			GridViewControl.GridLines = GridLines.None;
			GridViewControl.Width = Unit.Percentage(100);
			GridViewControl.Skin = "HPX";
			GridViewControl.EnableEmbeddedSkins = false;
			GridViewControl.EnableEmbeddedBaseStylesheet = false;
			GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
		}

		/// <summary>
		/// Left empty. With AllowPaging and NeedDataSource, the grid switches pages itself.
		/// </summary>
		void GridViewControl_PageIndexChanged(object sender, GridPageChangedEventArgs e)
		{
		}

		/// <summary>
		/// Clears a stale sort column first, then sorts. Columns whose names contain "Run_" hold
		/// display text, so sorting uses their "_Value" twin. For example, SortColumn "Run_X" with
		/// order Desc gives "Run_X_Value Desc". An empty or missing sort column gives "Name ASC".
		/// </summary>
		protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e) {
			_logger.Entry("NeedDataSource");
			DataView dv = new DataView(DataBase);
			IsSortColumnDefined(dv);
			dv.Sort = (WebPartObject.Definition == null || String.IsNullOrEmpty(WebPartObject.Definition.SortColumn)) ? (NAME_COLUMN + " ASC") : 
				string.Format("{0} {1}", WebPartObject.Definition.SortColumn.Contains("Run_")?WebPartObject.Definition.SortColumn+"_Value":WebPartObject.Definition.SortColumn, WebPartObject.Definition.SortColumnOrder);
			GridViewControl.DataSource = dv;
			_logger.Exit("NeedDataSource");
		}

		/// <summary>
		/// Uses an exact name match. An unknown column is set to an empty string without saving the
		/// tab. Because InitSorting reacts only to null, a cleared column stays empty and falls
		/// back to Name ascending.
		/// </summary>
		private void IsSortColumnDefined(DataView dv) {
			if (!((from column in dv.Table.Columns.Cast<DataColumn>()
				   where column.ColumnName == WebPartObject.Definition.SortColumn
				   select column).Any())) {
				WebPartObject.Definition.SortColumn = String.Empty;
			}
		}

		/// <summary>
		/// Replaces the pager content with the shared custom pager, but only in numeric-pages mode.
		/// </summary>
		void GridViewControl_ItemCreated(object sender, GridItemEventArgs e) {
			if (e.Item is GridPagerItem) {
				GridPagerItem pager = e.Item as GridPagerItem;
				if ( this.GridViewControl.PagerStyle.Mode==GridPagerMode.NumericPages ){
					GridPagerHelper.CreateCustomPager(WebPartObject, GridViewControl, pager, "NumericPagerPlaceHolder", false);
				}
			
			}
			
		}


		/// <summary>
		/// Reads the new size posted in the hidSize form field and rebinds only when the helper
		/// reports a change.
		/// </summary>
		protected void btnPageSizeChange_Click(object sender, EventArgs e) {
			if (Request.Form["hidSize"]!=null) {
				string newpagesize = Request.Form["hidSize"];
				if (GridPagerHelper.ChangeGridPageSize(WebPartObject, GridViewControl, newpagesize)) {
					GridViewControl.DataBind();
				}
			}
		}


		/// <summary>
		/// Header pass. Non-run columns such as Name and Type get a sort-link table, starting at
		/// cell 2, because the cells before it are not data columns. The order of DataTable columns
		/// must match the grid's static columns.
		/// </summary>
		protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e) {
			if (e.Item is GridHeaderItem) {
				int i = 2;
				foreach (DataColumn dc in DataBase.Columns) {
					if (DataBase != null && !(dc.ColumnName.Contains("Run_"))) {
						Table t = new Table();
						t.Width = Unit.Percentage(100);
						t.CellPadding = 0;
						t.CellSpacing = 0;
						t.BorderWidth = 0;
						TableRow tr = new TableRow();
						IEnumerable<TableCell> cells = GetNameTypeHeaderCell(dc.ColumnName, dc.Caption);
						tr.Cells.AddRange(cells.ToArray<TableCell>());
						t.Rows.Add(tr);
						((GridHeaderItem)e.Item).Cells[i].Controls.Add(t);
						i++;
					}
				}


				// Value-type columns follow the two static columns. Starting at 3 with a
				// pre-increment puts the first value type in cell 4. Its header literal is
				// replaced by the translated value-type name, and then the per-run links are
				// appended.
				i = 3;
				if (msrValueTypes != null) {
					foreach (MsrValueType msrValueType in msrValueTypes) {
						Table t = new Table();
						t.Width = Unit.Percentage(100);
						t.CellPadding = 0;
						t.CellSpacing = 0;
						t.BorderWidth = 0;
						TableRow tr = new TableRow();
						IEnumerable<TableCell> cells = GetHeaderCells(msrValueType);
						tr.Cells.AddRange(cells.ToArray<TableCell>());
						t.Rows.Add(tr);
						((LiteralControl)((GridHeaderItem)e.Item).Cells[++i].Controls[0]).Text = Translate(msrValueType.ToString());
						((GridHeaderItem)e.Item).Cells[i].Controls.Add(t);
					}
				}
			} else if (e.Item is GridDataItem) {
				// Data pass. The row is found again by its Name and Type labels. Single quotes are
				// doubled for the DataTable filter syntax, so a name a'b becomes Name = 'a''b'.
				// Only the first matching row is used, and cells again start at index 4.
				int j = 3;
				string name = ((Label)((GridDataItem) e.Item).Cells[TRANSACTION_CELL_INDEX].Controls[1]).Text;
				string type = ((Label)((GridDataItem)e.Item).Cells[TYPE_CELL_INDEX].Controls[1]).Text;
				if (DataBase != null) {
					string nameFilter = string.Format("Name = '{0}'", name.Replace("'", "''"));
					string typeFilter = string.Format("Type = '{0}'", type.Replace("'", "''"));
					DataRow[] rows = DataBase.Select(string.Format("{0} AND {1}", nameFilter, typeFilter));
					if (rows.Any()) {
						DataRow dr = rows[0];
						foreach (MsrValueType msrValueType in msrValueTypes) {
							Table t = new Table();
							t.Width = Unit.Percentage(100);
							t.CellPadding = 0;
							t.CellSpacing = 0;
							TableRow tr = new TableRow();
							IEnumerable<TableCell> cells = GetRowCells(dr, msrValueType);
							if (cells.Count() > 0) {
								// Removes the right border from the last run cell so the nested
								// table does not show a trailing divider.
								cells.ElementAt(cells.Count() - 1).Style["border-right-style"] = "none";
							}
							tr.Cells.AddRange(cells.ToArray<TableCell>());
							t.Rows.Add(tr);
							((GridDataItem)e.Item).Cells[++j].Controls.Add(t);
						}
					}
				}
				
			}
		}

		/// <summary>
		/// Builds the sort link and arrow for a plain column. The link's ID is "Sort_" plus the
		/// column name, and its Expr attribute carries the sort column. GetHeaderImageButton relies
		/// on the image being the control right after the link.
		/// </summary>
		protected IEnumerable<TableCell> GetNameTypeHeaderCell(string columnName,string columnCaption) {
            var c = new List<TableCell>();

            var link = new LinkButton();
            link.Style.Add("text-decoration", "underline");
            link.Text = columnCaption;
            link.ID = string.Format("Sort_{0}", columnName);
            link.Click += new EventHandler(link_Click);
            link.Attributes["Expr"] = columnName;
            var img = new System.Web.UI.WebControls.ImageButton();
            img.Style.Add("width", SORT_IMAGE_WIDTH + "px");
            img.Style.Add("height", 5 + "px");
            img.ID = string.Format("imgSort_{0}", columnName);
            c.Add(GetHeaderCell(link, img));

            return c;
        }

		/// <summary>
		/// Makes one sort link per run column of this value type, skipping "_Value" columns. A
		/// column belongs to a run when it contains "Project_RunID&amp;nbsp;[Base]". Otherwise, the
		/// part of the name before "&amp;nbsp;" must end with "Project_RunID". The first matching
		/// run wins, and a column that matches no run adds no cell.
		/// </summary>
		protected IEnumerable<TableCell> GetHeaderCells(MsrValueType msrValueType) {
			var c = new List<TableCell>();
			var runs = ReportObject.GetRunsDataDictionary().Values;
			foreach (DataColumn dc in DataBase.Columns) {
				string id = "";
				string name = "";
				string caption = "";
				string isBase = "[Base]";
				foreach (PublishedRun run in runs) {
					if (dc.ColumnName.Contains("Run_") &&
						dc.ColumnName.Contains(string.Format("{0}_{1}&nbsp;{2}", run.ProjectName, run.RunID, isBase))
						&& dc.ColumnName.Contains(msrValueType.ToString()) && !dc.ColumnName.Contains("_Value")) {
						id = dc.ColumnName;
						// The base label is added both to the visible text and to the tooltip.
						string baseText = Translate("base");
						name = GetTextHeaderstring(run, baseText);
						// The tooltip always shows the default run label, even when a custom tag
						// name replaces the link text.
						caption = string.Format("{0}_{1}_{2}{3}", Translate("Run"), run.ProjectName, run.RunID, baseText);
						break;
					}
					else {
						if (dc.ColumnName.Contains("Run_") &&
						GetRunInfoFromColumnName(dc.ColumnName).EndsWith(string.Format("{0}_{1}", run.ProjectName, run.RunID))
						&& dc.ColumnName.Contains(msrValueType.ToString()) && !dc.ColumnName.Contains("_Value")) {
							id = dc.ColumnName;
							string baseText = string.Empty;
							name = GetTextHeaderstring(run, baseText);
							caption = string.Format("{0}_{1}_{2}{3}", Translate("Run"), run.ProjectName, run.RunID, baseText);
							break;
						}
					}
				}

				if (!string.IsNullOrEmpty(id)) {
					var link = new LinkButton();
					link.Style.Add("text-decoration", "underline");
					link.Text = name;
					link.ToolTip = caption;
					link.ID = string.Format("Sort_{0}", id);
					link.Click += new EventHandler(link_Click);
					link.Attributes["Expr"] = id;
					var img = new System.Web.UI.WebControls.ImageButton();
					img.Style.Add("width", SORT_IMAGE_WIDTH + "px");
					img.Style.Add("height", 5 + "px");
					img.ID = string.Format("imgSort_{0}", id);
					c.Add(GetHeaderCell(link, img));
				}
			}
			return c;
		}

		/// <summary>
		/// get column name without &nbsp and the chars after
		/// </summary>
		private string GetRunInfoFromColumnName(string columnName)
		{
			if (columnName.Contains("&nbsp;")) 
			{
				return columnName.Substring(0, columnName.IndexOf("&nbsp;"));
			}
		    return columnName;
		}


		/// <summary>
		/// support custom tag name for runs 
		/// </summary>
		private string GetTextHeaderstring(PublishedRun run,string isBase) 
		{
			var tagName = string.Empty;
			string key = run.ProjectName + "_" + run.RunID;
			TagDictionary.TryGetValue(key, out tagName);
			if (String.IsNullOrEmpty(tagName)) 
			{
				return string.Format("{0}_{1}_{2}{3}", Translate("Run"), run.ProjectName, run.RunID, isBase);
			}
            return tagName + isBase;
		}

		/// <summary>
		/// Splits the header width evenly among runs; zero runs count as one. For example, 4 runs
		/// give 25% per cell. The link must stay at Controls[0] and the image at Controls[1] for
		/// GetHeaderImageButton to work.
		/// </summary>
		protected TableCell GetHeaderCell(LinkButton link, System.Web.UI.WebControls.ImageButton img) {
            var c = new TableCell {
                Width = Unit.Percentage(100d / (ReportObject.GetRunsDataDictionary().Count > 0 ? ReportObject.GetRunsDataDictionary().Count : 1)),
                Controls = { link, img }
            };
            c.Style.Add("border-right-style", "none");

            return c;
		}
		
		/// <summary>
		/// Uses the same column order and filter as GetHeaderCells, without the run match, so the
		/// values line up under the header links of that value type.
		/// </summary>
		protected IEnumerable<TableCell> GetRowCells(DataRow dr, MsrValueType msrValueType) {
			var c = new List<TableCell>();
			var runs = ReportObject.GetRunsDataDictionary().Values;
			foreach (DataColumn dc in DataBase.Columns) {
				if (dc.ColumnName.Contains("Run_") &&
					dc.ColumnName.Contains(msrValueType.ToString()) && !dc.ColumnName.Contains("_Value")) {
					string text = dr[dc].ToString();
					c.Add(GetRowCell(text));
				}
			}
			return c;
		}

		/// <summary>
		/// Width is 100% divided by the run count. For example, 3 runs give about 33.33% each.
		/// </summary>
		protected TableCell GetRowCell(string text) {
			var c = new TableCell();
			c.Width = Unit.Percentage(100d / ReportObject.GetRunsDataDictionary().Count);
			c.Text = text;
			c.Style.Add("padding", "0px");
            c.Style.Add("text-align", "center");

			return c;
		}

		/// <summary>
		/// The first two grid columns come from the markup and are kept. If the count already
		/// equals the value-type count plus 2, the columns are current; for example, 3 value types
		/// give 5 columns. Otherwise every column after index 1 is removed, and one template column
		/// is added per value type.
		/// </summary>
		private void AddGridColumns() {
			if (DataBase != null && msrValueTypes != null) {
				if (GridViewControl.MasterTableView.Columns.Count == msrValueTypes.Count + 2) {
					return;
				}
				if (GridViewControl.MasterTableView.Columns.Count > 2) {
					for (int i = GridViewControl.MasterTableView.Columns.Count - 1; i > 1; i--) {
						GridViewControl.MasterTableView.Columns.RemoveAt(i);
					}
				}

				int runsNum = ReportObject.GetRunsDataDictionary().Values.Count != 0 ? ReportObject.GetRunsDataDictionary().Values.Count : 1;
				foreach (MsrValueType msrValueType in msrValueTypes) {
					GridTemplateColumn col = new GridTemplateColumn();
					col.ItemTemplate = new GridITemplate();
					col.HeaderText = LocalizeHeaderName(msrValueType);
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
					col.ItemStyle.VerticalAlign = VerticalAlign.Middle;

					GridViewControl.MasterTableView.Columns.Add(col);
				}
			}
		}

		/// <summary>
		/// Builds a global variable named "wp_" plus the ID with hyphens removed. Its value is like
		/// 'CDM=…#IsColor=TRUE#CM=BASE', with every part in upper case. A new Guid key is used each
		/// time, so no registration is ever merged with an earlier one.
		/// </summary>
		private void registerWebPartJSState() {
			string jsCode= string.Format("var wp_{0} = 'CDM={1}#IsColor={2}#CM={3}';",
				ID.Replace("-", ""),
				WebPartObject.ComparisionDiffMode.ToString().ToUpper(),
				WebPartObject.IsColorTrends.ToString().ToUpper(),
				WebPartObject.ComparisonMode.ToString().ToUpper());
			sbJScode.Append(jsCode);
			ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), sbJScode.ToString().Trim(), true);
		}

		/// <summary>
		/// Applies only in Previous mode when SortColumn is null, not when it is empty. It sets
		/// Name ascending and saves the tab so the default persists.
		/// </summary>
		private void InitSorting() {
			if (WebPartObject.ComparisonMode == ComparisonMode.Previous &&
				WebPartObject.Definition != null && WebPartObject.Definition.SortColumn == null) {
				WebPartObject.Definition.SortColumn = NAME_COLUMN;
				WebPartObject.Definition.SortColumnOrder = Order.Asc;
				SaveTab();
			}
		}

		/// <summary>
		/// Maps each value type to a local resource key. A value type with no case here returns an
		/// empty caption.
		/// </summary>
		private string LocalizeHeaderName(MsrValueType msrValueType) {
			string msrValueTypeCaption = "";
			switch (msrValueType) {

				case (MsrValueType.Average): {
					msrValueTypeCaption = GetLocalResourceObject("Average").ToString();
					break;
				}
				case (MsrValueType.Total): {
					msrValueTypeCaption = GetLocalResourceObject("Total").ToString();
					break;
				}
				case (MsrValueType.P75): {
					msrValueTypeCaption = GetLocalResourceObject("Percentile_75").ToString();
					break;
				}
				case (MsrValueType.P90): {
					msrValueTypeCaption = GetLocalResourceObject("Percentile_90").ToString();
					break;
				}
				case (MsrValueType.P95): {
					msrValueTypeCaption = GetLocalResourceObject("Percentile_95").ToString();
					break;
				}
				case (MsrValueType.Fail): {
					msrValueTypeCaption = GetLocalResourceObject("Failed").ToString();
					break;
				}
				case (MsrValueType.Pass): {
					msrValueTypeCaption = GetLocalResourceObject("Passed").ToString();
					break;
				}
				case (MsrValueType.Max): {
					msrValueTypeCaption = GetLocalResourceObject("Maximum").ToString();
					break;
				}
				case (MsrValueType.Min): {
					msrValueTypeCaption = GetLocalResourceObject("Minimum").ToString();
					break;
				}
				case (MsrValueType.Med): {
					msrValueTypeCaption = GetLocalResourceObject("Median").ToString();
					break;
				}
				case (MsrValueType.Std): {
					msrValueTypeCaption = GetLocalResourceObject("StdDeviation").ToString();
					break;
				}
				case (MsrValueType.Sum): {
					msrValueTypeCaption = GetLocalResourceObject("Sum").ToString();
					break;
				}
			}
			return msrValueTypeCaption;
		}

		/// <summary>
		/// Even without a sort expression, the data source is cleared and the grid rebound, which
		/// makes NeedDataSource run again with the current sort.
		/// </summary>
		protected void link_Click(Object sender, EventArgs e) {
            var link = sender as LinkButton;
			if (link != null) {
                string exprName = link.Attributes["Expr"];
                if ( !String.IsNullOrEmpty(exprName) ) {
                    UpdateSort(exprName);
                    SaveTab();
                }
			}

            GridViewControl.DataSource = null;
			GridViewControl.Rebind();
		}

		/// <summary>
		/// Clicking the current column flips its order; clicking another column starts it
		/// ascending. For example, Name Asc, clicking Name again gives Name Desc, and then clicking
		/// Type gives Type Asc.
		/// </summary>
		private void UpdateSort(string exprName) {
			if (WebPartObject.Definition == null) {
				return;
			}

			if (WebPartObject.Definition.SortColumn == exprName) {
				if ( WebPartObject.Definition.SortColumnOrder == Order.Asc ) {
					WebPartObject.Definition.SortColumnOrder = Order.Desc;
				}
				else {
					WebPartObject.Definition.SortColumnOrder = Order.Asc;
				}
				
			}
			else {
				WebPartObject.Definition.SortColumn = exprName;
				WebPartObject.Definition.SortColumnOrder = Order.Asc;
			}
		}

		/// <summary>
		/// Shows the grid by default. When the table has no rows, it hides the grid and sizes the
		/// message table from ViewWidth and ViewHeight. Users who may edit the report get a link
		/// that opens measurement selection; other users get a plain no-data text.
		/// </summary>
		private void SetMessageSelectMsr() {
			list.Style.Add("display", "");
			tblErr.Style.Add("display", "none");
			if (DataBase.Rows.Count == 0) {
				list.Style.Add("display", "none");
				tblErr.Style.Add("display", "");
				tblErr.Width = String.Format("{0}px", ViewWidth.Value + 3);
				tblErr.Height = String.Format("{0}px", ViewHeight.Value);
				var onSelectMessage =
					string.Format("HideWebPartOptions();SetActiveWebPartID('{0}');SelectMeasurements(); return false;", ID);
				if (ReportObject.IsAuthorizedEditReport) {
					lblErr.Text = String.Format("<a href='#' onclick=\"{0}\">{1}</a>", onSelectMessage, GetLocalResourceObject("SelectMeasurements"));
				}
				else {
					lblErr.Text = GetLocalResourceObject("NoTrendData").ToString();
				}
			}
		}

		/// <summary>
		/// Does nothing when no tab holds this part. Otherwise it saves the tab and stamps the
		/// report with the current user as last modifier.
		/// </summary>
		private void SaveTab() {
			Tab tab = ReportObject.GetTabByWebPartID(WebPartObject.Definition.ID);
			if (tab != null) {
				TabsManager.SaveTab(ReportObject.ID, tab);
				ReportObject.UpdateLastModified(((PageBase) Page).CurrentUserName);
			}
		}

		/// <summary>
		/// Returns early when there is no definition, no group or no selected run. For each
		/// measurement that has values in the selected runs, it adds a missing measurement
		/// definition and a value definition for each of the group's value types. New value
		/// definitions get a random color and scale 1. The tab is saved and the panel refreshed
		/// only when something was added.
		/// </summary>
		private void AddAllRelevantReportMsrs() {
			_logger.Entry("AddAllRelevantReportMsrs");
			if (WebPartObject.Definition == null ||
				WebPartObject.Definition.MeasurementGroups.Count == 0 ||
				ReportObject.GetRunsDataDictionary().Count == 0) {
				return;
			}
			Random r = new Random();
			bool isAnyMsrValueDefinitionAdded = false;
			IDictionary<int, PublishedRun> selectedRuns = ReportObject.GetRunsDataDictionary();
			foreach (GroupDefinition groupDefinition in WebPartObject.Definition.MeasurementGroups) {
				IDictionary<MeasurementKey, IDictionary<string, double>> groupMsrsValuesForRuns =
					LineViewManagement.GetGroupMsrsValuesForRuns(groupDefinition, selectedRuns);
				foreach (KeyValuePair<MeasurementKey, IDictionary<string, double>> pair in groupMsrsValuesForRuns) {
					MeasurementKey measurementKey = pair.Key;
					MeasurementDefinition msrDef;
					if (groupDefinition.Contains(measurementKey)) {
						msrDef = groupDefinition[measurementKey];
					}
					else {
						msrDef = new MeasurementDefinition(measurementKey);
						groupDefinition[measurementKey] = msrDef;
						isAnyMsrValueDefinitionAdded = true;
					}
					foreach (MsrValueType msrValueType in groupDefinition.MsrValueTypes) {
						MeasurementValueDefinition msrValueDef;
						if (msrDef.MsrValuesDefinitions.ContainsKey(msrValueType)) {
							msrValueDef = msrDef.MsrValuesDefinitions[msrValueType];
						}
						else {
							msrValueDef = new MeasurementValueDefinition(msrValueType) {
								RGBColor = System.Drawing.Color.FromArgb(r.Next(256), r.Next(256), r.Next(256)),
								Scale = 1
							};
							msrDef.MsrValuesDefinitions.Add(msrValueType, msrValueDef);
							isAnyMsrValueDefinitionAdded = true;
						}
					}
				}
			}
			if (isAnyMsrValueDefinitionAdded) {
				SaveTab();
				panelLine.Update();
			}
			_logger.Exit("AddAllRelevantReportMsrs");
		}

		/// <summary>
		/// The sort column's arrow points down for Desc and up otherwise. Other arrows use
		/// visibility hidden, not display none, so they keep their space in the header.
		/// </summary>
		private void UpdateSortingArrows() {
			foreach (DataColumn dc in DataBase.Columns) {
				string columnName = dc.ColumnName;
				if (!columnName.EndsWith("_Value")) {
					ImageButton img = GetHeaderImageButton(columnName);
					if (img != null) {
						if (WebPartObject.Definition != null && columnName == WebPartObject.Definition.SortColumn) {
							img.Style["visibility"] = "";
							img.ImageUrl = WebPartObject.Definition.SortColumnOrder == Order.Desc ? "~/Images/down.gif"
								: "~/Images/up.gif";
						}
						else {
							img.Style["visibility"] = "hidden";
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the first header item. Cells with more than one control hold the injected table at
		/// Controls[1]. The method looks in that table's first row for the link with ID "Sort_"
		/// plus the column name and returns the control after it. It returns null when nothing
		/// matches.
		/// </summary>
		private ImageButton GetHeaderImageButton(string columnName) {
			GridHeaderItem gridHeaderItem =
				(GridViewControl.MasterTableView.GetItems(GridItemType.Header)[0] as GridHeaderItem);
			if (gridHeaderItem != null) {
				foreach (TableCell tc in gridHeaderItem.Cells) {
					if (tc.Controls.Count > 1) {
						foreach (TableCell cell in (tc.Controls[1] as Table).Rows[0].Cells) {
							if (cell.Controls[0].ID == string.Format("Sort_{0}", columnName)) {
								return (cell.Controls[1] as ImageButton);
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Computed once per instance by comparing the page's active tab index with the index of
		/// the tab that holds this part.
		/// </summary>
		private bool? IsWebPartInActiveTab {
			get {
				if (!_isWebPartInActiveTab.HasValue) {
					_isWebPartInActiveTab = false;
					Tab webpartTab = ReportObject.GetTabByWebPartID(WebPartObject.Definition.ID);
					if (((Default)Page).ActiveTabIndex == webpartTab.Index) {
						_isWebPartInActiveTab = true;
					}
				}
				return _isWebPartInActiveTab;
			}
		}

		/// <summary>
		/// Values of 5 or less fall back to fixed widths. For example, ViewFullWidth 0 gives -10,
		/// so 790 is used.
		/// </summary>
		private int? ViewWidth {
			get {
				if (!_viewWidth.HasValue) {
					int width;
					if (WebPartObject.IsFullWidth || WebPartObject.IsFullScreen) {
						width = ReportObject.ViewFullWidth - 10;
						if (width <= 5) {
							width = 790;
						}
					}
					else {
						width = ReportObject.ViewNormalWidth;
						if (width <= 5) {
							width = 395;
						}
					}
					_viewWidth = width;
				}
				return _viewWidth;
			}
		}

		/// <summary>
		/// For example, ViewFullHeight 600 gives 500. In normal mode 93 is added first, so the
		/// fallback of 200 applies only when ViewNormalHeight is -88 or less.
		/// </summary>
		private int? ViewHeight {
			get {
				if (!_viewHeight.HasValue) {
					int height;
                    if (WebPartObject.IsFullScreen || WebPartObject.IsFullHeigth)
                    {
						height = ReportObject.ViewFullHeight - 100;
						if (height <= 5) {
                            height = 400;
						}
					}
					else {
                        height = ReportObject.ViewNormalHeight + 93;
						if (height <= 5) {
                            height = 200;
						}
					}
					_viewHeight = height;
				}
				return _viewHeight;
			}
		}

		/// <summary>
		/// Compares the culture name exactly with "ja-JP". Any other culture gets the default
		/// limit.
		/// </summary>
		private int NameMaxChars {
			get {
				if (_nameMaxChars == 0) {
					_nameMaxChars = DEFAULT_NAME_CHARS;
					if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "ja-JP") {
						_nameMaxChars = JP_NAME_CHARS;
					}
				}
				return _nameMaxChars;
			}
		}

        /// <summary>
        /// The default is 10 rows. Only full-screen mode with RowsInGrid above 0 derives the size
        /// from the client height, rounded down to an even number and at least 1. For example,
        /// ClientHeight 1039 gives 739 / 38 = 19, which becomes 18. When hidSize is posted and
        /// differs from that value, the stored RowsInGrid is used instead.
        /// </summary>
        private void SetPageSize() {
            int defaultSize = 10;
            if (WebPartObject != null && WebPartObject.IsFullScreen && WebPartObject.RowsInGrid > 0)
            {
                defaultSize = (ReportObject.ClientHeight - 300) / GRID_ROW_HEIGHT;
                
                if ( defaultSize % 2 == 1 ) {
                    defaultSize--;
                }
                if (defaultSize < 1) {
                    defaultSize = 1;
                }
                if ((Request.Form["hidSize"] != null) && (Request.Form["hidSize"] != defaultSize.ToString()))
                {
                    defaultSize = WebPartObject.RowsInGrid;
                }
            }
            GridViewControl.PageSize = defaultSize;
            GridViewControl.MasterTableView.Rebind();
        }

        /// <summary>
        /// Gives one settings entry per report, named "Trend_TagName_" followed by the report ID.
        /// </summary>
        protected string Tagkey
        {
            get
            {
                var tagkey = "Trend_TagName_";
                return tagkey + ReportObject.ID;
            }
        }

        /// <summary>
        /// An empty dictionary counts as not loaded, so a report with no tags reads the user
        /// settings again on every access.
        /// </summary>
        private Dictionary<string, string> _TagDictionary = new Dictionary<string, string>();
        public Dictionary<string, string> TagDictionary
        {
            get
            {
                if (_TagDictionary.Count>0)
                {
                    return _TagDictionary;
                }
                System.Web.UI.ObjectStateFormatter objState = new System.Web.UI.ObjectStateFormatter();
                var result = new Dictionary<string, string>();
                // Reads the setting only when user settings are enabled. The stored string is a
                // ';'-separated list of decimal byte values, which is parsed into a byte array and
                // deserialized with ObjectStateFormatter. A part that is not a byte number makes
                // byte.Parse throw.
                var tempStr = IsEnabled ? UserSettings.GetAspectValue(Aspects.Runs, Tagkey) : null;
                if (!string.IsNullOrEmpty(tempStr))
                {
                    using (var stream = new System.IO.MemoryStream(tempStr.Split(';').Select(byte.Parse).ToArray()))
                    {
                        result = objState.Deserialize(stream) as Dictionary<string, string>;
                    }
                    _TagDictionary = result;
                }
                return _TagDictionary;
            }
        }

        /// <summary>
        /// The map is stored in session state under this key, so it lasts across requests of the
        /// same session.
        /// </summary>
        private const string USER_SETTINGS_SESSION_KEY = "USER_SETTINGS_OBJ";
        /// <summary>
        /// Static, so the configuration is read once per application domain and shared by all
        /// instances.
        /// </summary>
        private static bool? _enabled;
        protected Dictionary<int, UserPersonalization> _userSettingsMap;

        /// <summary>
        /// Creates the entry under key -1 on first use, for the current user, and returns that same
        /// object afterwards.
        /// </summary>
        public UserPersonalization UserSettings
        {
            get
            {
                InitUserSettingsMap();
                if (!_userSettingsMap.ContainsKey(-1))
                {
                    _userSettingsMap[-1] = new UserPersonalization(CurrentUserName, -1);
                }
                return _userSettingsMap[-1];
            }
        }

        public string CurrentUserName { get { return IXVEVO.PC.Security.SSO.AppContext.Current.UserName; } }

        /// <summary>
        /// Reads the UserSettingsEnable app setting. A missing or unparsable value means enabled.
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                if (!_enabled.HasValue)
                {
                    //get webconfig property
                    bool state;
                    if (bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["UserSettingsEnable"], out state))
                    {
                        _enabled = state;
                    }
                    else
                    {
                        _enabled = true;
                    }
                }
                return _enabled.Value;
            }
        }

        /// <summary>
        /// Reuses the map from the session when there is one. A new map is created and stored in
        /// the session only when user settings are enabled.
        /// </summary>
        protected void InitUserSettingsMap()
        {
            if (_userSettingsMap == null)
            {
                _userSettingsMap = Session[USER_SETTINGS_SESSION_KEY] as Dictionary<int, UserPersonalization>;
                if (_userSettingsMap == null && IsEnabled)
                {
                    _userSettingsMap = new Dictionary<int, UserPersonalization>();
                    Session[USER_SETTINGS_SESSION_KEY] = _userSettingsMap;
                }
            }
        }

        /// <summary>
        /// A static logger for this type, shared by all instances. Each method writes Entry and
        /// Exit records around its work.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ComparisonTableViewControl));
	}
}
