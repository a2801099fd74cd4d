/*
 * Switches a report view between the application structure tree and an error panel, depending on
 * whether the report has usable data. During pre-render, and only when a PAL context is present,
 * it counts the published Operational report items and checks the data-set presenter's report
 * data. If either is missing, it hides the main div, sizes the error div to the presenter's full
 * view size and fills the label with a message, or with a link that opens data selection for users
 * allowed to edit. Otherwise it makes sure the main div is shown and the error div hidden.
 */
using System;
using System.Linq;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using IXVEVO.PC.Web.UI.Common.BusinessLogic;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// ApplicationConfiguration1 shows the application configuration of the report datasets
    /// </summary>
    public class ApplicationConfiguration1 : PALWithIPCPresenterUserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected ApplicationStructureTree ApplicationStructureTree;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divErr;
        protected System.Web.UI.WebControls.Label lblErr;

        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Without a PAL context there is no presenter to query, so both divs keep whatever
            // display the markup gives them.
            if (PAL != null)
            {
                SetSelectMsrMessage();
            }
        }

        /// <summary>
        /// Shows "Please select measurelist" message when there are no datasets 
        /// </summary>
        protected void SetSelectMsrMessage()
        {
            // Counted once up front because it is tested both in the condition below and again
            // when the link text is chosen.
            var publishedReportItems = PAL.Presenter.GetDataSetsPresenter().GetPublishedReportItems(IXVEVO.PC.PAL.Model.DataType.Operational).Count();
            if (PAL.Presenter.GetDataSetsPresenter().ReportData == null ||
                PAL.Presenter.GetDataSetsPresenter().ReportData.Count == 0 ||
                publishedReportItems == 0)
            {
                //hide main table control
                MainTableControl.Style.Add("display", "none");

                //show error table control
                ErrorTableControl.Style.Add("display", "block");
                ErrorTableControl.Style.Add("Width", String.Format("{0}px", PAL.Presenter.ViewFullWidth));
                ErrorTableControl.Style.Add("Height", String.Format("{0}px", PAL.Presenter.ViewFullHeight));
                ErrorMessageControl.Text = Translate("NoData");

                // Editors get a link in place of the plain NoData text. With 3 report data entries
                // and 0 published items the link reads NoProductionReportData; with no report data
                // at all it reads NoReportData.
                if (PAL.Presenter.GetDashboardPresenter().Permissions.IsAllowEdit)
                {
                    // determine messages
                    string linkText = PAL.Presenter.GetDataSetsPresenter().ReportData != null && PAL.Presenter.GetDataSetsPresenter().ReportData.Count > 0 && publishedReportItems == 0
                        ? Translate("NoProductionReportData")
                        : Translate("NoReportData");

                    // With operational data processors the link opens the data selection window
                    // for this report id; without them it only raises a client alert, so the
                    // anchor text is the same but the action differs.
                    if (PAL.Presenter.GetDataSetsPresenter().HasOperationalDataProcessors)
                    {
                        // The label text is raw HTML, with the report id written as a literal
                        // argument of the onclick handler and the translated text as the anchor
                        // body.
                        ErrorMessageControl.Text = String.Format(
                            "<a href='#' onclick=\"HideWebPartOptions();openSelectDataWindow({0}, '0'); return false;\">{1}</a>",
                            PAL.Presenter.ReportId, linkText);
                    }
                    else
                    {
                        ErrorMessageControl.Text = String.Format(
                            "<a href='#' onclick=\"HideWebPartOptions();alertNoDataProcessor(); return false;\">{0}</a>",
                            linkText);
                    }
                }
            }
            else
            {
                // Style.Add on an existing key replaces its value, so whenever the main div is not
                // explicitly set to block this restores it and hides the error div.
                if (MainTableControl.Style["display"] != "block")
                {
                    //hide main table control
                    MainTableControl.Style.Add("display", "block");

                    //show error table control
                    ErrorTableControl.Style.Add("display", "none");
                }
            }
        }

        /// <summary>
        /// Gets Error label
        /// </summary>
        protected System.Web.UI.WebControls.Label ErrorMessageControl
        {
            get
            {
                return this.lblErr;
            }
        }

        /// <summary>
        /// Gets main div
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl MainTableControl
        {
            // Wrappers over the designer fields let the message logic address the divs and label
            // through descriptive names.
            get
            {
                return this.divMain;
            }
        }

        /// <summary>
        /// Gets Error div
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorTableControl
        {
            get
            {
                return this.divErr;
            }
        }
    }
}
