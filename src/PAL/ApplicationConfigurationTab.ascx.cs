using System;
using System.Linq;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    using System;
    using System.Linq;
    using Telerik.Web.UI;

    /// <summary>
    /// Registers the PAL Data Sets and opens dialogs to edit them.
    /// </summary>
    public class ApplicationConfigurationTab : PALWithIPCPresenterUserControl
    {
        protected System.Web.UI.WebControls.Label lblTitle;
        protected RadTabStrip RadTabStrip1;
        protected RadMultiPage RadMultiPage1;
        protected RadPageView PageViewGeneral;
        protected DataSetGeneralDetails DataSetGeneralDetailsPage;
        protected RadPageView PageViewConfiguration;
        protected ApplicationConfiguration1 ApplicationConfigurationPage;

        /// <summary>
        /// Page load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            UpdateTabNames();
        }

        /// <summary>
        /// update tab names to fit report type
        /// </summary>
        private void UpdateTabNames()
        {
            // The tab must exist in the markup with value "Configuration". If it is missing,
            // FindTabByValue returns null and setting its text throws.
            var configurationTab = RadTabStrip1.Tabs.FindTabByValue("Configuration");
            configurationTab.Text = Translate("RUMConfigurationResource1");
            // The text is first set to the BSM caption and then replaced for every other dataset
            // type.
            if (!IsBSMContextType)
            {
                configurationTab.Text = Translate("DataSetConfigurationResource1");
            }
        }

        /// <summary>
        /// Gets the data set id from the query string
        /// </summary>
        private int dataSetId
        {
            get
            {
                int result;
                // A missing or non-numeric DataSetID leaves result at 0, so the BSM check below
                // runs for dataset 0.
                int.TryParse(this.QueryDataSetID, out result);
                return result;
            }
        }

        /// <summary>
        /// Gets a query string dataset id value
        /// </summary>
        protected string QueryDataSetID
        {
            get
            {
                string ret = this.Request.QueryString["DataSetID"];

                // A missing or empty parameter is always returned as string.Empty, never null.
                if (!string.IsNullOrEmpty(ret))
                {
                    return ret;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true if the selected dataset is BSM context type
        /// </summary>
        public bool IsBSMContextType
        {
            get
            {
                // The key is per dataset, for example "IsBSMContextType_42". It is shared with
                // ApplicationStructureTree, so both controls reuse one lookup for each session.
                string sessionKey = string.Format("IsBSMContextType_{0}", dataSetId);
                if (this.Session[sessionKey] == null)
                {
                    // The presenter is asked only once per dataset per session. Later changes to
                    // the dataset type are not seen until the session ends.
                    this.Session[sessionKey] = this.IPCPresenter.GetPALDataSetPresenter().IsBSMContextType(dataSetId);
                }
                // The cached value is a boxed bool. It goes through ToString and back because
                // session values are stored as object.
                return bool.Parse(this.Session[sessionKey].ToString());
            }
        }
    }
}
