/*
 * Shows the outcome of saving the test design and captures the post-run action the user picks. The
 * Save buttons call the parent page's Save, with or without starting a run, and keep the returned
 * invalidities in a field. They then rebind the grid, which makes the grid's data-source handler
 * copy those invalidities into the grid. At item creation each data row gets a pre-render hook
 * that replaces the level text with its Description attribute and sets a tooltip on the Reason
 * column. On first load the grid height is taken from the dashboard client height, then the query
 * string, then a default.
 */
using IXVEVO.LT.Logger;
using IXVEVO.LT.Model;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.Model.ViewModel.Common;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.View.AgileTestDesigner;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.AgileTestDesigner
{
    public class Validation : UserControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Validation));
        private const string VALIDITY_REASON_COLUMN_NAME = "Reason";
        private const string VALIDITY_LEVEL_COLUMN_NAME = "Level";

        protected Label lblPostRunActions;
        protected HtmlInputRadioButton RadioNoCollate;
        protected HtmlInputRadioButton RadioCollate;
        protected HtmlInputRadioButton RadioCollateAndAnalyze;
        protected Label lblTestValidation;
        protected RadGrid validityTable;
        protected Button btnSaveNRun;
        protected Button btnSave;
        protected Button btnClose;

        private AgileTestDesigner AgileTestDesignerParent
        {
            get
            {
                return this.Parent.Page as AgileTestDesigner;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                UpdateSize();
            }
        }

        protected void btnSaveNRun_Click(object sender, EventArgs e)
        {
            Save(true);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            Save(false);
        }

        private void Save(bool startRun)
        {
            // Rebind raises the grid's data-source handler, which reads this field, so the field
            // must be assigned first.
            _invalidity = AgileTestDesignerParent.Save(startRun);
            validityTable.Rebind();
        }

        protected static string GetErrorImage(object errorLevel)
        {
            _logger.Entry(nameof(GetErrorImage));
            string image = ConstImages.ERROR_IMAGE;
            // errorLevel arrives boxed and is unboxed to InvalidityLevel; every level other than
            // Warning or Info falls back to the error image.
            if (((InvalidityLevel)errorLevel).Equals(InvalidityLevel.Warning))
            {
                image = ConstImages.WARNING_IMAGE;
            }
            else if (((InvalidityLevel)errorLevel).Equals(InvalidityLevel.Info))
            {
                image = ConstImages.INFO_IMAGE;
            }
            _logger.Exit(nameof(GetErrorImage));
            return image;
        }
      
        /// <summary>
        /// Holds results only for the request that saved. On any other postback it is null, so the
        /// grid binds an empty list.
        /// </summary>
        private Collection<Invalidity> _invalidity;

        protected void GetInvalidity(object source, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry(nameof(GetInvalidity));
            List<Invalidity> invalidity = new List<Invalidity>();
            if(_invalidity != null) // Don't count on sender property because of postback
            {
                foreach (Invalidity inv in _invalidity)
                {
                    invalidity.Add(inv);
                }
            }
            validityTable.DataSource = invalidity;
            _logger.Exit(nameof(GetInvalidity));
        }
       
        protected void OnValidityGridItemCreated(object sender, GridItemEventArgs e)
        {
            _logger.Entry(nameof(OnValidityGridItemCreated));
            if (e.Item is GridDataItem)
            {
                // Text and tooltips are set at the row's PreRender rather than here, because this
                // handler also runs for rows that have no bound data.
                e.Item.PreRender += OnValidityGridItemPreRender;
            }
            _logger.Exit(nameof(OnValidityGridItemCreated));
        }

        private void OnValidityGridItemPreRender(object sender, EventArgs e)
        {
            _logger.Entry(nameof(OnValidityGridItemPreRender));
            if (sender is GridDataItem)
            {
                GridDataItem gridItem = sender as GridDataItem;
                Invalidity invalidity = (Invalidity)(gridItem.DataItem);
                // DataItem is null when the row was recreated without binding in this request, and
                // then the row is left untouched.
                if (invalidity != null)
                {
                    foreach (GridColumn column in validityTable.MasterTableView.RenderColumns)
                    {
                        if (column.UniqueName.Equals(VALIDITY_LEVEL_COLUMN_NAME))
                        {
                            // The displayed level text comes from the enum value's Description
                            // attribute; when the attribute is missing, the cell keeps its bound
                            // text.
                            var attribute = AttributeHelper.GetCustomAttribute<DescriptionAttribute>(invalidity.Level);
                            if (attribute != null)
                            {
                                gridItem[column.UniqueName].Text = attribute.Description;
                            }
                        }
                        // A tooltip is computed for every rendered column, but only the Reason
                        // cell receives it.
                        string tooltip = gridItem.GetGridRowToolTip(column);
                        if (column.UniqueName.Equals(VALIDITY_REASON_COLUMN_NAME))
                        {
                            gridItem[column.UniqueName].ToolTip = tooltip;
                        }
                    }
                }
            }
            _logger.Exit(nameof(OnValidityGridItemPreRender));
        }

        /// <summary>
        /// The checks run in order, so No Collate wins first. If neither of the first two radios is
        /// checked, including when none is checked, the result is collate and analyze.
        /// </summary>
        public PostRunActionEnum GetPostRunAction()
        {
            if (RadioNoCollate.Checked)
            {
                return PostRunActionEnum.DoNotCollate;
            }
            if (RadioCollate.Checked)
            {
                return PostRunActionEnum.CollateRunResults;
            }

            return PostRunActionEnum.CollateAndAnalyzeResults;
        }

        private void UpdateSize()
        {
            int height = 0;
            // A nonzero dashboard height takes priority over the query string. Convert.ToInt32
            // throws on a non-numeric ClientHeight.
            if (((iPCPersistPage)Page).Presenter.GetDashboardPresenter().ClientHeight != 0)
            {
                height = ((iPCPersistPage)Page).Presenter.GetDashboardPresenter().ClientHeight;
            }
            else if (Request.QueryString["ClientHeight"] != null)
            {
                height = Convert.ToInt32(Request.QueryString["ClientHeight"]);
            }
            else
            {
                height = 1000;
            }
            // The grid is 360 pixels shorter than the available height; for the 1000 default that
            // is 640.
            validityTable.Height = height - 360;
        }
    }
}
