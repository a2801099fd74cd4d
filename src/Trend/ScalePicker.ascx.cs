/*
 * User control that applies a chosen scale to measurement values of one web part on the report's
 * active tab. Page_Load only registers the control's client script. The OK handler reads the
 * active tab and web part from the hosting Default page, then reads the dropdown choice, the
 * apply-to-all check box and a hidden measurement index. It sets AutoScale and Scale on the
 * matching value definitions and saves the tab. Any exception in either handler is logged and
 * swallowed, so the user sees no error.
 */
using System;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.TabManagment;
using IXVEVO.PC.Trending.Business.WebPartManagement;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class ScalePicker : IXVEVO.PC.Trending.Presentation.TrendingUserControlBase
    {

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ScalePicker));

        /// <summary>
        /// Occure when te control is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            try
            {
                PageHeaderManager.RegisterJavascriptInclude(Page, "ScalePicker.ascx.js",
                    ResolveUrl("~/Trend/ScalePicker.ascx.js"));

            }
            catch (Exception ex)
            {
                _logger.Error("Exception", ex);
            }
            _logger.Exit("Page_Load");
        }

        /// <summary>
        /// Occure when the OK button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnScalePickerOk_Click(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            try
            {
                // The control must sit on a Default page; any other host makes this cast throw,
                // and the catch logs it.
                int tabIndex = ((Default)Page).ActiveTabIndex;
                string webpartId = ((Default)Page).ActiveWebPartID;
                bool needToAppyToAll = chkApplyToAll.Checked;
                // An empty or non-numeric hidMsrIndex throws here, so nothing is changed or saved.
                int msrIndex = Convert.ToInt32(hidMsrIndex.Value);

                // "A" selects auto-scale and leaves Scale at 1; any other value is parsed as a
                // number using the current culture.
                bool isAutoScale = (ddlPickScale.SelectedValue == "A");
                double userScale = 1;
                if (!isAutoScale)
                {
                    userScale = Convert.ToDouble(ddlPickScale.SelectedValue);
                }

                Tab tab = ReportObject.GetTab(tabIndex);
                WebPartElement wp = tab.GetWebPart(webpartId);
                // i counts measurement definitions, not value entries, so msrIndex picks a
                // definition by its position in wp.Measurements.
                int i = 0;
                foreach (MeasurementDefinition mDef in wp.Measurements)
                {
                    foreach (var userScaleEntry in mDef.MsrValuesDefinitions)
                    {
                        if (needToAppyToAll || i == msrIndex)
                        {
                            ((MeasurementValueDefinition)userScaleEntry.Value).AutoScale = isAutoScale;
                            ((MeasurementValueDefinition)userScaleEntry.Value).Scale = userScale;
                            // For a single target, the break leaves the inner loop after the first
                            // value entry of that definition. With apply-to-all, every entry of
                            // every definition is set.
                            if (!needToAppyToAll) break;
                        }
                    }
                    i++;
                }

                // Saving comes last, so an exception above leaves the stored tab unchanged.
                TabsManager.SaveTab(ReportObject.ID, tab);
            }
            catch (Exception ex)
            {
                _logger.Error("Exception", ex);
            }
            _logger.Exit("Page_Load");
        }


    }
}
