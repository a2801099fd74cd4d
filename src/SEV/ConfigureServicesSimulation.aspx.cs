/*
 * Hosts the services simulation configuration control in a dialog. The page creates a design-time
 * presenter on the first request and hands it to the control on every load. On OK, the control
 * writes its edits into the presenter, the presenter saves the configuration, and updateParent()
 * runs on the client.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.LoadTest.SEV;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
    public partial class ConfigureServicesSimulation : ServicesSimulationPageBase
    {
        /// <summary>
        /// Every control on the page is offered to the base page for disabling.
        /// </summary>
        protected override IEnumerable<Control> ControlsToDisable
        {
            get { return AllControls; }
        }

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ConfigureServicesSimulation));

        #region Events

        protected override void OnPreInit(EventArgs e)
        {
            if (!IsPostBack)
            {
                // Built only on the first request; postbacks keep whatever presenter the base page
                // supplies.
                ServicesSimulationPresenter = new ServicesSimulationDesignTimePresenter(LoadTestObject.LT);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            ServicesSimulationConfigurationCntrl.Presenter = ServicesSimulationPresenter;

            _logger.Exit("Page_Load");
        }

        protected void OnOkClick(object sender, EventArgs e)
        {
            _logger.Entry("OnOkClick");

            // Must run before the save below, so the user's edits reach the presenter first.
            ServicesSimulationConfigurationCntrl.UpdateData();

            ServicesSimulationPresenter.UpdateEmulationConfiguration();
            // close the customize dialog, refresh page to reflect changes
            string script = string.Format("updateParent();");

            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);

            _logger.Exit("OnOkClick");
        }
        #endregion
    }
}
