/*
 * Extension methods for Telerik toolbar, tree and grid controls used by the web pages. Toolbar
 * items get tooltips looked up by their id and enabled state. Tree nodes are walked to collect
 * entity leaves, and can be filled with an entity node's properties as attributes. Grid helpers
 * read a cell's text or the bound row's value for tooltips, and restore selection by integer data
 * key. They also pad a grid page with blank "fake" rows so it keeps its full height; the padding
 * works on the grid table already built, so the grid's items must exist first.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Drawing;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
using BLDtm = IXVEVO.PC.BL.Topology.BLDtm;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
}

namespace IXVEVO.PC.Web.UI.UserSite
{
    public static class TelerikExtensions
    {
        /// <summary>
        /// Pixel height given to each padding row created by AddEmptyRows and AddRowsWhenNoRecords.
        /// </summary>
        private const int RowHeight = 38;
        static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TelerikExtensions));

        public static void UpdateToolTip(this RadToolBarItem tool, Dictionary<string, string> toolTips)
        {
            _logger.Entry("UpdateToolTip");
            // The key joins the item's "ID" attribute and its lowercased enabled state, for
            // example "btnRun_true" or "btnRun_false", so one dictionary can hold a text for each
            // state; with no matching key the current tooltip stays.
            string key = string.Format("{0}_{1}", tool.Attributes["ID"], tool.Enabled.ToString().ToLower());
            if (toolTips.ContainsKey(key))
            {
                tool.ToolTip = toolTips[key];
            }
            _logger.Exit("UpdateToolTip");
        }

        public static void UpdateToolTip(this RadToolBarItem tool, ToolTipDelegate del)
        {
            _logger.Entry("UpdateToolTipResource");
            // Unlike the dictionary overload, this one keys on the item's ID property rather than
            // its "ID" attribute; a null result from the delegate leaves the tooltip unchanged.
            string key = string.Format("{0}_{1}", tool.ID, tool.Enabled.ToString().ToLower());
            object del_result = del(key);
            if (del_result != null)
            {
                tool.ToolTip = del_result.ToString();
            }
            _logger.Exit("UpdateToolTipResource");
        }

        public static Control GetToolbarItemControl(this RadToolBar toolBar, string attribute, string attributeValue, string controlId)
        {
            // FindItemByAttribute returns the first item whose attribute has that value, so the
            // caller must make sure one exists; the result is null when that item holds no control
            // with the given id.
            var node= toolBar.Items.FindItemByAttribute(attribute, attributeValue);
            return node.FindControl(controlId);
        }

        public static List<RadTreeNode> LeafNodes(this RadTreeNode node, bool isMultipleSelect, bool getOnlyFromExpanded)
        {
            _logger.Entry("LeafNodes");
            List<RadTreeNode> result = new List<RadTreeNode>();
            // The category comes from the node's Category, or from the category attribute when
            // Category is null or empty.
            string nodeCategory = string.IsNullOrEmpty(node.Category) ? node.Attributes[EntityTreeControl.CATEGORY_ATTRIBUTE] : node.Category;
            // Entity nodes are leaves and return themselves; folders are searched only in multiple
            // selection, so in single selection a folder yields an empty list, and any other
            // category yields nothing.
            if (nodeCategory.Equals(EntityTreeControl.TreeNodeCategory.Entity.ToString()))
            {
                result.Add(node);
            }
            else if (nodeCategory.Equals(EntityTreeControl.TreeNodeCategory.Folder.ToString()))
            {
                if (isMultipleSelect)
                {
                    // The expanded check is repeated at every nested folder. Example: an expanded
                    // folder holding entity A and a collapsed folder with entity B gives [A] when
                    // getOnlyFromExpanded is true and [A, B] when it is false.
                    if (!getOnlyFromExpanded || node.Expanded)
                    {
                        foreach (RadTreeNode child in node.Nodes)
                        {
                            result.AddRange(LeafNodes(child, isMultipleSelect, getOnlyFromExpanded));
                        }
                    }
                }
            }
            _logger.Exit("LeafNodes");
            return result;
        }

        public static List<RadTreeNode> LeafNodes(this RadTreeNode node, bool isMultipleSelect)
        {
            // Defaults to collecting leaves only under expanded folders.
            return LeafNodes(node, isMultipleSelect, true);
        }


        /// <summary>
        /// Taking object lets one method serve both WebControl and ControlItemData targets; any
        /// other type gets no attributes. Each property is added under its key with its value's
        /// ToString text.
        /// </summary>
        public static void FillNodeAttributes(this object treeNode, Node entityNode)
        {
            _logger.Entry("FillNodeAttributes");

            foreach (var prop in entityNode.Properties)
            {
                if (treeNode is WebControl)
                {
                    (treeNode as WebControl).Attributes.Add(prop.Key, prop.Value.ToString());
                }
                else if (treeNode is ControlItemData)
                {
                    (treeNode as ControlItemData).Attributes.Add(prop.Key, prop.Value.ToString());
                }
            }
            _logger.Exit("FillNodeAttributes");
        }

        /// <summary>
        /// Gets the text of a row in the grid to be used when we need a tooltip containing the row text.
        /// </summary>
        /// <param name="gridDataItem">the data item in the grid to check.</param>
        /// <param name="column">The column of the cell in this row to be used as the text of the tooltip.</param>
        /// <returns>The value of the cell in the given row and column.</returns>
        public static string GetGridRowToolTip(this GridDataItem gridDataItem, GridColumn column)
        {
            string colVal = string.Empty;
            // Only bound columns give text; template and other columns give an empty string.
            if (column is GridBoundColumn)
            {
                colVal = gridDataItem[column.UniqueName].Text;
            }
            return colVal;
        }

        public static string GetGridRowToolTip<TDataItem>(this GridDataItem gridDataItem, GridColumn column) where TDataItem : IRow
        {
            string colVal = string.Empty;

            if (column is GridBoundColumn)
            {
                // If in edit mode we will need to get the text from the IRow used to create the row, as it has not updated yet from controls.
                if (gridDataItem.IsInEditMode)
                {
                    colVal = GetToolTipFromDataItem<TDataItem>(gridDataItem, column);
                }
                else
                {
                    colVal = gridDataItem[column.UniqueName].Text;
                }
            }
            else if (column is GridTemplateColumn)
            {
                // Template cells hold controls rather than text, so their value is read from the
                // bound row by the column's UniqueName.
                colVal = GetToolTipFromDataItem<TDataItem>(gridDataItem, column);
            }
            return colVal;
        }

        private static string GetToolTipFromDataItem<TRow>(GridDataItem gridDataItem, GridColumn column) where TRow : IRow
        {
            string colVal = string.Empty;
            try
            {
                // If DataItem is not a TRow the cast throws and the catch returns the empty
                // string; the same holds for any exception from the row's indexer.
                TRow row = (TRow)gridDataItem.DataItem;
                if (row != null && row[column.UniqueName] != null)
                {
                    colVal = row[column.UniqueName].ToString();
                }
            }
            catch (Exception)
            {
            }
            return colVal;
        }

        public static void AddTooltipToGridDataItem(this GridDataItem item, List<string> excludeColumnNames)
        {
            foreach (GridColumn column in item.OwnerTableView.RenderColumns)
            {
                // Do not set tool tip if the column in not visible, display is false or the column name is in the exclude list.
                if (column.Visible && column.Display && !excludeColumnNames.Contains(column.UniqueName))
                {
                    // This calls the non-generic GetGridRowToolTip, so only bound columns get text
                    // and other visible columns get an empty tooltip. The exclude list must not be
                    // null.
                    item[column.UniqueName].ToolTip = item.GetGridRowToolTip(column);
                }
            }
        }

        public static void MarkCellValueAsDeleted(this GridDataItem gridDataItem, string columnName)
        {
            // Appends the deleted caption to the existing cell text and colors the cell red;
            // calling it twice appends the caption twice.
            gridDataItem[columnName].Text += Resources.DELETED_CAPTION;
            gridDataItem[columnName].ForeColor = Color.Red;
        }

        public static void RestoreSelectedGridItems(this GridTableView tableView, GridItemCollection selectedItems, string columnName)
        {
            foreach (GridDataItem selectedItem in selectedItems)
            {
                // Rows are matched by the key value converted to Int32, so the key column must
                // hold integers; a selected row with no match among the view's current items is
                // skipped.
                GridDataItem item = tableView.FindItemByKeyValue(columnName, Convert.ToInt32(selectedItem.GetDataKeyValue(columnName)));
                if (item != null)
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Same matching as the collection overload, but the caller decides what to do with each
        /// match instead of setting Selected.
        /// </summary>
        public static void RestoreSelectedGridItems(this GridTableView tableView, List<GridDataItem> selectedItems, string columnName, Action<GridDataItem> doSelectAction)
        {
            foreach (GridDataItem selectedItem in selectedItems)
            {
                GridDataItem item = tableView.FindItemByKeyValue(columnName, Convert.ToInt32(selectedItem.GetDataKeyValue(columnName)));
                if (item != null)
                {
                    doSelectAction(item);
                }
            }
        }

        public static void SetGridRowToolTip(this GridDataItem gridDataItem, GridColumn column)
        {
            TableCell cell = gridDataItem[column.UniqueName];
            string toolTip = cell.Text;
            // When the cell has text and exactly two child controls, the cell text is set to a
            // non-breaking space; the original text captured above is still used as the tooltip.
            if (cell.Text != "" && cell.Controls.Count == 2)
            {
                cell.Text = "&nbsp;";
            }

            // A cell with no Text takes the tooltip from its first control's text, and that
            // control is replaced by a LiteralControl holding the same text, added at the end
            // before the original is removed from index 0.
            if (toolTip == "" && (cell.Controls[0] as DataBoundLiteralControl) != null)
            {
                toolTip = (cell.Controls[0] as DataBoundLiteralControl).Text;
                cell.Controls.Add(new LiteralControl(toolTip));
                cell.Controls.RemoveAt(0);
            }

            // The lookup id joins "RadToolTip1_" and the column's UniqueName; when no such control
            // exists, a new tooltip targeting the cell is created and the text is added after it
            // as a literal so it still renders.
            RadToolTip toolTipControl = cell.FindControl("RadToolTip1_" + column.UniqueName) as RadToolTip;
            if (toolTipControl == null)
            {
                toolTipControl = new RadToolTip() { TargetControlID = cell.ClientID };
                cell.Controls.Add(toolTipControl);
                cell.Controls.Add(new LiteralControl(toolTip));
            }

            // IsClientID makes TargetControlID be taken as the cell's client id; these are set on
            // every call, so a tooltip that was found also points at this cell with the current
            // text.
            toolTipControl.IsClientID = true;
            toolTipControl.TargetControlID = cell.ClientID;
            toolTipControl.Text = toolTip;
        }

        #region Grid Fake Rows Add

        public static void AddEmptyRows(this RadGrid grid)
        {
            // Pads up to the grid's own PageSize.
            AddEmptyRows(grid, grid.PageSize);
        }

        public static void AddEmptyRows(this RadGrid grid, int pageSize)
        {
            // An empty grid has no item from which to find the table, so the no-records path
            // builds rows on the master table instead.
            if (grid.Items.Count == 0)
            {
                AddRowsWhenNoRecords(grid, pageSize);
                return;
            }

            try
            {
                int recCount = grid.Items.Count;
                var mst = grid.Items[0].Parent.Parent as GridTableView;
                int tblCellsCount = grid.Items[0].Cells.Count;

                Table tbl = grid.Items[0].Parent as Table;
                if (tbl != null)
                {
                    // Rows fill the gap from the item count up to pageSize. Example: pageSize 10
                    // with 3 items adds rows for i = 3 through 9, seven rows; i = 3 is odd, so the
                    // first padding row gets "rgAltRow" and the striping continues from the real
                    // rows. When pageSize is at most the item count nothing is added.
                    for (int i = recCount; i < pageSize; i++)
                    {
                        GridDataItem row = new GridDataItem(mst, -1, -1, GridItemType.AlternatingItem);
                        // CreateCells returns one more cell than its count argument, so passing
                        // the first item's cell count minus one gives each padding row the same
                        // number of cells as that item.
                        row.Cells.AddRange(CreateCells(i, tblCellsCount - 1));
                        // The value is "True", as Boolean.ToString writes it, and marks the row as
                        // padding.
                        row.Attributes.Add("FakeRow", true.ToString());
                        row.Height = Unit.Pixel(RowHeight);
                        row.CssClass = i % 2 == 0 ? "rgRow" : "rgAltRow";
                        tbl.Rows.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, leaving the grid with whatever rows were
                // added before the error.
                _logger.Error(ex);
            }
        }

        private static void AddRowsWhenNoRecords(RadGrid grid, int rowsToAdd)
        {
            var mst = grid.MasterTableView;
            if (grid.MasterTableView.Controls.Count > 0)
            {
                var grdTbl = grid.MasterTableView.Controls[0] as Table;
                int colSpan = grid.MasterTableView.Columns.Count;
                TableRow row = null;
                // The no-records row is looked for among the first table's rows and removed so
                // only the padding shows; if several match, the last one is removed.
                foreach (TableRow tblRow in grdTbl.Rows)
                {
                    if (tblRow is GridNoRecordsItem)
                    {
                        row = tblRow;
                    }
                }

                if (row != null)
                    grdTbl.Rows.Remove(row);

                // Here the striping starts at index 0, so the first row gets "rgRow".
                for (int i = 0; i < rowsToAdd; i++)
                {
                    GridDataItem row2Add = new GridDataItem(mst, -1, -1, GridItemType.AlternatingItem);
                    // CreateCells returns one more cell than asked, so each row gets the column
                    // count plus two cells; with 5 columns, colSpan + 1 is 6 and each row has 7
                    // cells.
                    row2Add.Cells.AddRange(CreateCells(i, colSpan + 1));
                    row2Add.Attributes.Add("FakeRow", true.ToString());
                    row2Add.Height = Unit.Pixel(RowHeight);
                    row2Add.CssClass = i % 2 == 0 ? "rgRow" : "rgAltRow";
                    grdTbl.Rows.Add(row2Add);
                }
            }
        }

        private static TableCell[] CreateCells(int rowIndex, int tableCellsCount)
        {
            // The array has tableCellsCount + 1 entries because the loop bound is inclusive; each
            // cell holds a non-breaking space so it renders content.
            TableCell[] cells = new TableCell[tableCellsCount + 1];
            for (int i = 0; i <= tableCellsCount; i++)
            {
                TableCell cell = new TableCell() { Text = "&nbsp;" };
                cells[i] = cell;
            }
            return cells;
        }

        #endregion Grid Fake Rows Add
    }
}
