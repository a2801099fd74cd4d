/*
 * Backs a dialog that edits the SAP diagnostics settings of a load test. Page_Load takes the SAP
 * diagnostic object from the load test on every request. On first load, SetDiagnosticInfo fills
 * the mediator list and, if the diagnostic is active, the server fields. btnTestMediator_Click
 * checks the selected mediator through the diagnostics object. btnOK_Click copies the form back,
 * looks up the mediator by id, stores the object on the load test, and runs script that refreshes
 * the opener and closes the window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Presentation.ManageLoadTest;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;
using IXVEVO.PC.BL.Diagnostics;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class DiagnosticsSAPConfigWindow : ManageLoadTestBase
    {
        #region Members

        /// <summary>
        /// Assigned in Page_Load before any click handler runs; every handler below reads it.
        /// </summary>
        private DiagnosticSAP _diagnostic = null;

        /// <summary>
        /// Text shown in the password box in place of the stored password, and compared against on
        /// save.
        /// </summary>
        private string TXT_PASSWORD { get { return Translate("TXT_PASSWORD"); } }

        private string TEST_PASSED { get { return Translate("TEST_PASSED"); } }

        private string TEST_FAILED { get { return Translate("TEST_FAILED"); } }

        protected UpdatePanel UpdatePanelDiagnosticsConfig;
        protected Label lblServerNameConfigurationTitle;
        protected Label lblConfigurationTitle;
        protected Label lblMediatorTitle;
        protected Label lblMediatorNameTitle;
        protected DropDownList ddlMediatorList;
        protected Button btnTestMediator;
        protected Label lblTestMediatorMes;
        protected Label lblServerPropertiesTitle;
        protected Label lblServerHostName;
        protected RequiredFieldValidator RFVtxtServerHostName0;
        protected TextBox txtServerHostName;
        protected Label lblSystemRouterString;
        protected TextBox txtSystemRouterString;
        protected Label lblUserName;
        protected TextBox txtUserName;
        protected Label lblSystemNum;
        protected RequiredFieldValidator RequiredSystemNumValidator;
        protected RegularExpressionValidator systemNumValidator;
        protected TextBox txtSystemNum;
        protected AjaxControlToolkit.FilteredTextBoxExtender ftbeSystemNum;
        protected Label lblUserPassword;
        protected TextBox txtUserPassword;
        protected Label lblClientNum;
        protected RequiredFieldValidator RequiredClientNumValidator;
        protected RegularExpressionValidator clientNumValidator0;
        protected TextBox txtClientNum;
        protected AjaxControlToolkit.FilteredTextBoxExtender ftbeClientNum;
        protected Button btnValidate;
        protected Button btnOK;
        protected Button btnCancel;
        protected HelpButton btnHelp;

        #endregion


        #region Event handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "Diagnostics.aspx.js", ResolveUrl("~/ManageLoadTest/Diagnostics.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DiagnosticsSAPConfigWindow.aspx.js", ResolveUrl("~/ManageLoadTest/DiagnosticsSAPConfigWindow.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));

            btnOK.Click += new EventHandler(btnOK_Click);

            _diagnostic = LoadTestObject.Diagnostics.SAP;

            // Runs on every load, including postbacks, so these controls are enabled again on each
            // request.
            CheckValidation();

            if (!Page.IsPostBack)
            {
                SetDiagnosticInfo();
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // The list value is the mediator id written by SetDiagnosticInfo; the mediator's name
            // and firewall flag are then copied from the mediator with that id.
            _diagnostic.MediatorId = Convert.ToInt32(ddlMediatorList.SelectedItem.Value);
            IDiagnosticsMediator selectedIDiagnosticsMediator = LoadTestObject.Diagnostics.GetMediatorById(_diagnostic.MediatorId);
            _diagnostic.MediatorName = selectedIDiagnosticsMediator.MachineNameIp;
            _diagnostic.IsMediatorOverFirewall = selectedIDiagnosticsMediator.IsOverFireWall;

            // Both numbers are parsed with Convert.ToInt32; SetDiagnosticInfo shows the value -1
            // as an empty box.
            _diagnostic.ClientNumber = Convert.ToInt32(txtClientNum.Text);
            _diagnostic.HostName = txtServerHostName.Text;
            _diagnostic.SystemNumber = Convert.ToInt32(txtSystemNum.Text);
            _diagnostic.RouterString = txtSystemRouterString.Text; ;
            _diagnostic.UserName = txtUserName.Text;
            // If the box still holds the placeholder text, the stored password is kept; any other
            // text, even an empty one, replaces it.
            if (!txtUserPassword.Text.Equals(TXT_PASSWORD))
                _diagnostic.Password = txtUserPassword.Text;

            LoadTestObject.Diagnostics.SAP = _diagnostic;
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "window.opener.changeWasMade();window.opener.RefreshDiagnostics();self.close();", true);
        }

        #endregion


        #region Internal methods

        private void SetDiagnosticInfo()
        {
            // The translated format string gets the diagnostic's name as its first argument.
            Title = String.Format(Translate("TitleFormat"), _diagnostic.Name);

            lblServerNameConfigurationTitle.Text = _diagnostic.Name;

            ddlMediatorList.Items.Clear();
            int mediatorIndex = 0;
            // Adds each mediator with its machine name as the text and its id as the value, and
            // selects the entry whose id matches the stored MediatorId.
            foreach (IDiagnosticsMediator diagnosticsMediator in LoadTestObject.Diagnostics.Mediators)
            {
                ddlMediatorList.Items.Add(new ListItem(diagnosticsMediator.MachineNameIp, diagnosticsMediator.ID.ToString()));
                if (_diagnostic.MediatorId.Equals(diagnosticsMediator.ID))
                {
                    ddlMediatorList.SelectedIndex = mediatorIndex;
                }
                mediatorIndex++;
            }

            if (ddlMediatorList.Items.Count > 0)
            {
                ddlMediatorList.SelectedValue = _diagnostic.MediatorId.ToString();
            }

            if (_diagnostic.IsActive == true)
            {
                // -1 marks an unset number and shows as an empty box: a ClientNumber of -1 gives
                // "", while 800 gives "800".
                txtClientNum.Text = _diagnostic.ClientNumber != -1 ? _diagnostic.ClientNumber.ToString() : "";
                txtServerHostName.Text = _diagnostic.HostName; ;
                txtSystemNum.Text = _diagnostic.SystemNumber != -1 ? _diagnostic.SystemNumber.ToString() : "";
                txtSystemRouterString.Text = _diagnostic.RouterString;
                txtUserName.Text = _diagnostic.UserName;

                // The stored password is not written to the page. A non-empty one shows as the
                // placeholder, set through the value attribute.
                if (!string.IsNullOrEmpty(_diagnostic.Password))
                    txtUserPassword.Attributes["value"] = TXT_PASSWORD;

                // Saved in session under "SAPPassword" each time an active diagnostic is shown.
                Session["SAPPassword"] = _diagnostic.Password;
            }
        }

        #endregion

        #region Event handlers
        protected void btnTestMediator_Click(object sender, EventArgs e)
        {
            if (ddlMediatorList.SelectedItem != null)
            {
                string mediatorName = ddlMediatorList.SelectedItem.Text;
                // The test receives the diagnostic's type name and the mediator's display text,
                // not its id.
                string diagnosticTypeName = DiagnosticsData.GetNameByTypeId(_diagnostic.TypeId);

                if (LoadTestObject.Diagnostics.TestMediator(diagnosticTypeName, mediatorName))
                {
                    lblTestMediatorMes.Text = TEST_PASSED;
                }
                else
                {
                    lblTestMediatorMes.Text = TEST_FAILED;
                }
            }
        }

        protected void ddlMediatorList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the earlier test result, since it describes the mediator that was selected
            // before.
            lblTestMediatorMes.Text = string.Empty;
        }
        #endregion

        /// <summary>
        /// Makes OK trigger validation and enables the validate button, mediator list and mediator
        /// test button.
        /// </summary>
        private void CheckValidation()
        {
            btnOK.CausesValidation = true;
            btnValidate.Enabled = true;
            ddlMediatorList.Enabled = true;
            btnTestMediator.Enabled = true;
        }
    }
}
