/*
 * Shows the details of one PAL data set. The data set id comes from this request's query string,
 * then from the referring page's query string, then from the presenter's selected data set.
 * Page_Load passes that id to the Locations, Transactions and Actions panels, registers the client
 * scripts and the multi-page client id, and then hides panels. Whether the data set is a BSM
 * context type is cached in session per id, and it decides whether the Locations and Transactions
 * panels are shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Model;
using IXVEVO.PC.SecurityHandler;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PCP.BL.PAL;
using PALModel = IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
using IXVEVO.PC.Web.UI.UserSite.Constants;


namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class DataSetOverview : iPCPage
    {
        /// <summary>
        /// The id is resolved again on every read, so Page_Load and IsBSMContextType each repeat
        /// the lookup.
        /// </summary>
        private int DataSetId
        {
            get
            {
                string dataSetId = null;
                if (Request.QueryString["DataSetId"] != null)
                {
                    dataSetId = Request.QueryString["DataSetId"];
                }
                else 
                    if  ( Request.UrlReferrer != null)
                    {
                        // The referrer is only consulted when the current URL has no DataSetId
                        // key.
                        dataSetId = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["DataSetId"];
                    }
                if (dataSetId == null)
                {
                    // This is the last fallback, used when neither URL carries the id.
                    dataSetId = TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSetId.ToString();
                }

                int id;
                // If the value does not parse, the result is 0; for example, "abc" yields 0.
                int.TryParse(dataSetId, out id);
                return id;
            }
        }

        protected RadTabStrip TabManager;
        protected RadMultiPage PALDatasetPages;
        protected RadPageView ScenarioView;
        protected RadPageView ReportsView;
        protected ReportsTab ReportsTab;
        protected RadPageView DetailsView;
        protected RadPanelBar RadPanelBar1;
        protected DataSetGeneralDetails DataSetGeneralDetails;
        protected ApplicationLocation ApplicationLocation;
        protected DataSetTransactions DataSetTransactions;
        protected DataSetActions DataSetActions;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "PALReports.ascx.js",
                ResolveUrl("~/PcWeb/PALReports.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "ReportsTab.aspx.js",
                ResolveUrl("~/PAL/ReportsTab.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));

            (RadPanelBar1.FindItemByValue("Locations").Controls[1] as ApplicationLocation).SetDataSetID(DataSetId);
            (RadPanelBar1.FindItemByValue("Transactions").Controls[1] as DataSetTransactions).SetDataSetID(DataSetId);
            (RadPanelBar1.FindItemByValue("Actions").Controls[1] as DataSetActions).SetDataSetID(DataSetId);
            PageHeaderManager.RegisterJavascriptInclude(this, "DataSetOverview.aspx.js", base.ResolveUrl("~/PAL/DataSetOverview.aspx.js"));
            // This exposes the multi-page's rendered id to client script under a fixed global
            // variable name.
            PageHeaderManager.RegisterJavascript(Page, typeof(object),
                "var PALDatasetPagesClientId = '" + PALDatasetPages.ClientID + "';");
            UpdatePanels();
            var page = Page.Master as CleanAjaxTemplate;
            // The loader is switched off only when the master page is a CleanAjaxTemplate.
            if (page != null) page.LoaderDisabled = true;
        }

        private void UpdatePanels()
        {
            // Only Locations and Transactions are hidden; the Actions panel stays visible either
            // way.
            if (!IsBSMContextType)
            {
                RadPanelBar1.FindItemByValue("Locations").Visible = false;
                RadPanelBar1.FindItemByValue("Transactions").Visible = false;
            }
        }

        public bool IsBSMContextType
        {
            get
            {
                // The key is unique per data set; for example, id 12 gives "IsBSMContextType_12".
                string key = string.Format("IsBSMContextType_{0}", DataSetId);
                if (Session[key] == null)
                {
                    // The presenter is asked at most once per session for each id, and later reads
                    // reuse the cached value.
                    Session[key] = TypedSession.iPCPresenter.GetPALDataSetPresenter().IsBSMContextType(DataSetId);
                }
                // The stored bool is read back by parsing its string form.
                return bool.Parse(Session[key].ToString());

            }

        }

    }
}
