/*
 * Writes one web part's data as PDF tables, adding one table for each measurement group whose type
 * is among the view's selected measurement types. Each table has a repeating header with the web
 * part element's name, then three header rows that nest report items under value types under the
 * group, then one body row per transaction. Each body cell holds the value for one value type and
 * one report item. The cell is shaded with the value's threshold color, or shows N/A when no value
 * exists. View data and measurement data come from ExportView, which builds them once per instance
 * and reuses them for every group.
 */
using System;
using System.Linq;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.PresentationModel.Layout;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel.Model.Data;
using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
using IXVEVO.PC.PAL.PresentationModel.View;
using IXVEVO.PC.Web.UI.Export;
using Infragistics.Documents.Graphics;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Table;
using Infragistics.Documents.Report.Text;
using Color = Infragistics.Documents.Graphics.Color;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Export
{
    /// <summary>
    /// This class handles the table view for the PDF summary report and inherits from ExportView
    /// </summary>
    public class ExportTableView : ExportView
    {
        /// <summary>
        /// All state goes to ExportView. The given group is where every table and page break is
        /// written.
        /// </summary>
        public ExportTableView(Presenter presenter, ExportToPDFSettings pdfReportSettings,
            BasePALItem baseWebPart, WebPartElement webPart, IGroup groupContent)
            : base(presenter, pdfReportSettings, baseWebPart, webPart, groupContent)
        { }

        //NA - shown when there is no data for this unit
        protected const string NA = "N/A";

        /// <summary>
        /// Writes the web part title, then walks the element's measurement types in order and
        /// exports only groups whose type is selected in the view. unitsCounter starts at the total
        /// number of types and drops by one for each exported table. A page break follows while the
        /// counter is 1 or more. With three types, all selected, the counter goes 2, 1, 0, so
        /// breaks follow the first two tables only.
        /// </summary>
        public virtual void AddTableView()
        {
            AddSubHeader(CurrentWebPart.Title);
            int unitsCounter = CurrentWebPartElement.MeasurmentTypes.Count();
            foreach (string mType in CurrentWebPartElement.MeasurmentTypes)
            {
                var group = CurrentWebPartElement.GetMeasurementGroup(mType);
                if (ViewData.SelectedMeasurementsTypes.Contains(group.GroupType))
                {
                    AddTableView(group);
                    unitsCounter--;
                    // page break only if it's not the last unit
                    if (unitsCounter >= 1)
                    {
                        groupContent.AddPageBreak();
                    }
                }
            }
        }

        /// <summary>
        /// Any exception while building this table is logged and swallowed. The table can then be
        /// left partly filled, and the caller goes on with the next group.
        /// </summary>
        private void AddTableView(GroupDefinition groupDefinition)
        {
            try
            {
                ITable table = groupContent.AddTable();
                AddTableViewHeader(table, groupDefinition);

                //Create rows
                foreach (string measurementName in ViewData.GetTransactionsList())
                {
                    // Cell order per row: the transaction name, then the script groups when any
                    // report item is a test, then the values. Values run value type outer and
                    // report item inner, in ReportData order, which is the order the third header
                    // row uses outside tree-compare mode.
                    ITableRow row = table.AddRow();
                    ITableCell cell = GetCell(row, 1.0);
                    var text = cell.AddText();
                    text.Style = normalStyle;
                    text.Alignment.Horizontal = Alignment.Center;
                    text.AddContent(measurementName);

                    if (IsReportContainsTests())
                    {
                        // Relies on ViewData being a TrafficView, which is what ExportView builds
                        // by default. Item2 of the returned pair is the text shown.
                        var scriptNames = ((TrafficView)ViewData).GetScriptsForTransaction(measurementName);
                        cell = GetCell(row, 1.0);
                        text = cell.AddText();
                        text.Style = normalStyle;
                        text.Alignment.Horizontal = Alignment.Center;
                        text.AddContent(scriptNames.Item2);
                    }
                    // The property builds the measurement data on first use; later rows and groups
                    // get the cached instance.
                    var measurementsData = MeasurementsData;
                    var valueTypes = groupDefinition.MsrValueTypes;
                        
                    //one cell per value type and report item
                    foreach (var ctx in valueTypes)
                    {
                        foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
                        {
                            // Values are keyed by report item id, group type and transaction name,
                            // and each entry is then indexed by value type.
                            MeasurementKey key = new MeasurementKey(item.ID, groupDefinition.GroupType, measurementName);
                            //measurementValue will contain the measurment for the transaction in the selected value type (avg/tpr/errors)
                            MeasurementValue measurementValue = null;

                            // Each level is checked in turn: no data, no key, a null entry or a
                            // null value-type slot all leave the value null, and the cell shows
                            // N/A.
                            if (measurementsData != null && measurementsData.ContainsKey(key) &&  measurementsData[key] != null && measurementsData[key][ctx] != null)
                            {
                			    measurementValue = measurementsData[key][ctx];
                            }
                            cell = GetCell(row,1);
                            text = cell.AddText();
                            text.Style = normalStyle;
                            text.Alignment.Horizontal = Alignment.Center;
                            if (measurementValue != null)
                            {
                                // A threshold color name other than "0" gets "#" in front and is
                                // parsed as an HTML color. Its alpha, red, green and blue are then
                                // copied into the PDF color used for the cell background. With "0"
                                // the cell keeps its default background.
                                if (measurementValue.ThresholdColor.Name != "0")
                                {
                                    System.Drawing.Color colorBackground = System.Drawing.ColorTranslator.FromHtml("#" + measurementValue.ThresholdColor.Name);
                                    cell.Background = new Background(new Color(colorBackground.A, colorBackground.R, colorBackground.G, colorBackground.B));
                                }
                                text.AddContent(measurementValue.ValueString);
                            }
                            else
                            {
                                text.AddContent(NA);
                            }
                        }
                     }
                 }
             }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        

        /// <summary>
        /// Adds the header rows of the table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="groupDefinition"> </param>
        private void AddTableViewHeader(ITable table, GroupDefinition groupDefinition)
        {
            //Border style
            table.Borders = new Borders(Pens.Black);

            //Table margins and header paddings
            table.Margins.Top = 2.0f;
            table.Margins.Bottom = 2.0f;

            //Table header
            ITableHeader header = table.Header;
            // The header block has a fixed height of 20 and repeats on every page the table spans.
            // It holds one cell with the element name.
            header.Height = new FixedHeight(20f);
            header.Repeat = true;

            //First row
            ITableCell cell = header.AddCell();
            cell.Borders = new Borders(Pens.Black);
            cell.Alignment.Vertical = Alignment.Middle;

            var text = cell.AddText();
            text.Style = normalStyle;
            text.Alignment = TextAlignment.Center;
            text.AddContent(CurrentWebPartElement.Name);

            //Rows
            var firstHeaderRow = table.AddRow();
            // These three ordinary rows form the column header. Row one holds the Transaction
            // heading and the group title, row two holds one cell per value type, and row three
            // holds one cell per report item under each value type.
            var secondHeaderRow = table.AddRow();
            var thirdHeaderRow = table.AddRow();

            string transaction = Trend.Messages.Transaction;
            //Add the first heading Transaction 
            text = GetCell(firstHeaderRow, 1.0).AddText();
            text.Style = normalStyle;
            text.Alignment.Horizontal = Alignment.Center;
            text.AddContent(transaction);
            // Blank cells under the Transaction heading keep rows two and three in step with row
            // one, column by column; the script-groups block below does the same.
            GetCell(secondHeaderRow, 1.0).AddText().AddContent(string.Empty);
            GetCell(thirdHeaderRow, 1.0).AddText().AddContent(string.Empty);

            if (IsReportContainsTests())
            {
                //Add the script groups heading
                cell = GetCell(firstHeaderRow, 1.0);
                transaction = Trend.Messages.ScriptGroups;
                text = cell.AddText();
                text.Style = normalStyle;
                text.Alignment.Horizontal = Alignment.Center;
                text.AddContent(transaction);
                GetCell(secondHeaderRow, 1.0).AddText().AddContent(string.Empty);
                GetCell(thirdHeaderRow, 1.0).AddText().AddContent(string.Empty);
            }

            // Worked layout: with 2 value types and 3 report items, row one's group cell is sized
            // 6, row two gets two cells sized 3, and row three gets 6 single cells. That matches
            // the 6 value cells in each body row.
            var valueTypeNum = groupDefinition.MsrValueTypes.Count;
            var accountsCount = Presenter.GetDataSetsPresenter().ReportData.Count;
            
            string valueTypeHeader = string.Format("{0} {1}", groupDefinition.GroupType, GroupValueTypeConverter.GroupValueTypeToString(groupDefinition.GroupValueType));
            text = GetCell(firstHeaderRow, (valueTypeNum * accountsCount)).AddText(); 
            text.Style = normalStyle;
          
            text.Alignment.Horizontal = Alignment.Center;
            text.AddContent(valueTypeHeader);

            foreach (MeasurementValueType vt in groupDefinition.MsrValueTypes)
            {
                text = GetCell(secondHeaderRow, accountsCount).AddText();
                text.Style = normalStyle;
                text.Alignment.Horizontal = Alignment.Center;
                text.AddContent(vt.ToString());
                
            }

            var aggregationMode = groupDefinition.AggregationMode;

            // In tree-compare mode each value type lists the base item first, with its start date
            // and the base title, and then each compared item. Other modes list every ReportData
            // item.
            if (ComparisonMode == ComparisonMode.TreeCompare)
            {
                for (int i = 0; i < valueTypeNum; i++)
                {
                    ReportItemAdapter baseItem = Presenter.GetDataSetsPresenter().BaseReportData;

                    text = GetCell(thirdHeaderRow, 1).AddText();
                    text.Style = normalStyle;
                    text.Alignment.Horizontal = Alignment.Center;
                    text.AddContent(String.Format("{0}[{1}][{2}]", baseItem.ID,
                                                  baseItem.StartTime.ToShortDateString(),
                                                  Trend.Messages.baseTitle));
                    foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ComparedReportData)
                    {
                        text = GetCell(thirdHeaderRow, 1).AddText();
                        text.Style = normalStyle;
                        text.Alignment.Horizontal = Alignment.Center;
                        text.AddContent(String.Format("{0}[{1}]", item.ID, item.StartTime.ToShortDateString()));
                    }
                }
            }
            else
            {
                for (int i = 0; i < valueTypeNum; i++)
                {
                    foreach (ReportItemAdapter item in Presenter.GetDataSetsPresenter().ReportData)
                    {
                        text = GetCell(thirdHeaderRow, 1).AddText();
                        text.Style = normalStyle;
                        text.Alignment.Horizontal = Alignment.Center;
                        text.AddContent(String.Format("{0}[{1}]", item.ID, item.StartTime.ToShortDateString()));
                    }
                }
            }
        }
    }
}
