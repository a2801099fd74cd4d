/*
 * Shows a dialog grid listing the validation problems of the current load test. GetInvalidity
 * supplies the grid's data on demand by merging the test-level invalidities with those of each
 * group. The static helpers turn a boxed InvalidityLevel into a display string or an image path.
 * When a data row is created, the row gets a PreRender handler that replaces the level cell with
 * its description and sets a tooltip on the reason cell. Each handler logs its entry and exit.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Model.ViewModel.Common;
using IXVEVO.PC.Web.UI.UserSite.Base;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Platform.Common;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using G = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class ValidationResultsWindow : ManageLoadTestBase
    {
        /// <summary>
        /// These must match the UniqueName values of the grid columns, or the PreRender handler
        /// leaves the cells unchanged.
        /// </summary>
        private const string VALIDITY_REASON_COLUMN_NAME = "Reason";
        private const string VALIDITY_LEVEL_COLUMN_NAME = "Level";

        /// <summary>
        /// One logger is shared by all instances and the static helpers.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (ValidationResultsWindow));

        #region Events Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
          
            HelpTopic = G.HELP_TOPIC_VALIDATION_RESULT;
            // Register Telerick Skin
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            
            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// 
        ///     Event Name: GetInvalidity
        /// 
        ///     Description: Event to populate the validity grid with the
        ///         invalidities of the load test and of its groups.
        /// 
        ///     Input Parameters:
        /// 
        ///         source - event source
        ///         e - event parameters
        /// 
        ///     Return Value:
        /// 
        ///         void
        /// </summary>
        protected void GetInvalidity(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("GetInvalidity");
            // Rows come out in this order: test-level invalidities first, then each group's in
            // group order.
            var data = new List<Invalidity>();

            foreach (Invalidity invalid in LoadTestObject.LT.LoadTestInvalidity)
            {
                data.Add(invalid);
            }
            
            foreach (Group group in LoadTestObject.LT.Groups)
            {
                // Groups with no invalidity list are skipped.
                if (group.GroupInvalidity != null)
                {
                    foreach (Invalidity invalid in group.GroupInvalidity)
                    {
                        data.Add(invalid);
                    }
                }
            }

            // Only the source is set here; when the grid raises NeedDataSource, it binds itself
            // after this handler returns.
            validityTable.DataSource = data;
            _logger.Exit("GetInvalidity");
        }

        protected static string GetErrorLevelString(object errorLevel)
        {
            // The argument must be a boxed InvalidityLevel; when the attribute's Description is
            // null, the enum name is used instead.
            return AttributeHelper.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>((InvalidityLevel)errorLevel).Description ?? errorLevel.ToString();
        }
        /// <summary>
        /// 
        ///     Function Name: GetErrorImage
        ///     Description: Calculates path to image file representing invalidity level
        /// 
        ///     Input Parameters:
        ///         errorLevel - the invalidity level - error, warning of info
        ///   
        ///     Return Value:
        ///         Image path 
        /// </summary>
        protected static string GetErrorImage(object errorLevel)
        {
            _logger.Entry("GetErrorImage");

            // Error is the default, so any level other than Warning or Info, including Error, gets
            // the error image.
            string errorImagePath = ConstImages.ERROR_IMAGE;

            if ((InvalidityLevel)errorLevel == InvalidityLevel.Warning)
            {
                errorImagePath = ConstImages.WARNING_IMAGE;
            }
            else if ((InvalidityLevel)errorLevel == InvalidityLevel.Info)
            {
                errorImagePath = ConstImages.INFO_IMAGE;
            }

            _logger.Exit("GetErrorImage");

            return errorImagePath;
        }

        protected void OnValidityGridItemCreated(object sender, GridItemEventArgs e)
        {
            _logger.Entry("OnValidityGridItemCreated");
            if (e.Item is GridDataItem)
            {
                // Only data rows get the handler; header, footer and other items are left alone.
                e.Item.PreRender += OnValidityGridItemPreRender;
            }
            _logger.Exit("OnValidityGridItemCreated");
        }
        
        private void OnValidityGridItemPreRender(object sender, EventArgs e)
        {
            _logger.Entry("OnValidityGridItemPreRender");
            if (sender is GridDataItem)
            {
                GridDataItem item = sender as GridDataItem;
                // The cast relies on rows being bound to the Invalidity list built in
                // GetInvalidity.
                var data = (Invalidity)item.DataItem;
                foreach (GridColumn column in validityTable.MasterTableView.RenderColumns)
                {
                    if (column.UniqueName.Equals(VALIDITY_LEVEL_COLUMN_NAME))
                    {
                        // Set invalidity description
                        var description = AttributeHelper.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>(data.Level);
                        // A level with no Description attribute keeps the text it was bound with.
                        if (description != null)
                            item[column.UniqueName].Text = description.Description;
                    }
                    // The tooltip is computed for every column but applied only to the Reason
                    // cell.
                    string tooltip = item.GetGridRowToolTip(column);
                    if (column.UniqueName.Equals(VALIDITY_REASON_COLUMN_NAME))
                    {
                        item[column.UniqueName].ToolTip = tooltip;
                    }
                }
            }
            _logger.Exit("OnValidityGridItemPreRender");
        }
        #endregion Events Handlers
    }
}
