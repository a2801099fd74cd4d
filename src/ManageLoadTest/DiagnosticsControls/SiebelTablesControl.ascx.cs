/*
 * Lets a user add or edit one server entry of the Siebel database diagnostics object kept in
 * session under "DiagnosticsMediator". Page_Load re-reads that object on every request and fills
 * the platform list only on the first load. The host calls SetServerInfo with an index, negative
 * for a new server; it saves the index in session and fills or blanks the form. btnOk_Click reads
 * the index back, updates that server or appends a new MediatorServer, then raises OnServerUpdate.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.Web.LoadTest.DiagnosticsObj;
using IXVEVO.PC.Web.UI.UserSite.General;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls
{
    public partial class SiebelDB : DiagnosticsMediatorControl
    {
        /// <summary>
        /// Re-read from session on every Page_Load; null when the session holds another diagnostics
        /// type.
        /// </summary>
        private DiagnosticsSiebelDB _diagnostics;
        /// <summary>
        /// Also saved in Session["diagnosticsServerNum"], because this field is lost between
        /// postbacks.
        /// </summary>
        private int _diagnosticsServerNum;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "ServerControl.js", this.ResolveUrl("~/ManageLoadTest/DiagnosticsControls/ServerControl.js"));

            // Gives the client-side domain validator the rendered client id of the domain box.
            DomainCustomFieldValidator.Attributes["ControlToValidate_ElemId"] = domainTextBox.ClientID;
            _diagnostics = (Session["DiagnosticsMediator"] is DiagnosticsSiebelDB) ? Session["DiagnosticsMediator"] as DiagnosticsSiebelDB : null;

            // Re-attached on every request, since event handlers are not kept across postbacks.
            passwordTextBox.PreRender += Password_PreRender;
            if (!IsPostBack)
            {
                Initialize();
            }
        }

        private void Password_PreRender(object sender, EventArgs e)
        {
            // Removes any value attribute during render so the loaded password is not emitted in
            // the page markup.
            passwordTextBox.Attributes.Remove("value");
        }

        private void Initialize()
        {
            // Clearing first keeps the platform list from gaining duplicate entries; view state
            // preserves it on later postbacks.
            platformDropDownList.Items.Clear();
            platformDropDownList.Items.Add("SOLARIS");
            platformDropDownList.Items.Add("HPUX");
            platformDropDownList.Items.Add("AIX");
            platformDropDownList.Items.Add("LINUX");
            platformDropDownList.Items.Add("Windows");
            platformDropDownList.SelectedValue = "Windows";
        }

        public override void SetServerInfo(int diagnosticsServerNum)
        {
            _diagnosticsServerNum = diagnosticsServerNum;
            // Stored as a string, for example 0 becomes "0", and converted back with
            // Convert.ToInt32 on OK.
            Session["diagnosticsServerNum"] = _diagnosticsServerNum + "";

            // A negative index or an empty server list leads to the blank form below.
            if (_diagnosticsServerNum >= 0 && _diagnostics.Servers.Count > 0)
            {
                MediatorServer server = _diagnostics.Servers[_diagnosticsServerNum];

                serverNameTextBox.Text = server.ServerName;
                platformDropDownList.SelectedValue = server.Platform;
                useSecureShellCheckBox.Checked = server.IsUsingSecureShell;
                logDirectoryTextBox.Text = server.LogDirectory;
                userNameTextBox.Text = server.Username;
                passwordTextBox.Text = server.Password;
                privateKeyTextBox.Text = server.PrivateKeyFile;
                domainTextBox.Text = server.Domain;
            }
            else
            {
                serverNameTextBox.Text = "";
                platformDropDownList.SelectedValue = "Windows";
                useSecureShellCheckBox.Enabled = false;
                useSecureShellCheckBox.Checked = false;
                logDirectoryTextBox.Text = "";
                userNameTextBox.Text = "";
                passwordTextBox.Text = "";
                privateKeyTextBox.Text = "";
                domainTextBox.Text = "";
            }
            // Called after the fields are set so the control states follow the loaded platform and
            // secure-shell values.
            UpdateStates(useSecureShellCheckBox, privateKeyTextBox, platformDropDownList, domainTextBox);
        }

        protected void useSecureShellCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSecureShellState(useSecureShellCheckBox, privateKeyTextBox);
        }

        protected void SiebelDBPlatformDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A platform change always unticks secure shell before the dependent controls are
            // refreshed.
            useSecureShellCheckBox.Checked = false;
            UpdateStates(useSecureShellCheckBox, privateKeyTextBox, platformDropDownList, domainTextBox);
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            object obj = Session["diagnosticsServerNum"];
            // No session entry means -1, which adds a new server.
            _diagnosticsServerNum = (obj != null) ? Convert.ToInt32(obj) : -1;

            MediatorServer server;

            if (_diagnosticsServerNum >= 0)
            {
                server = _diagnostics.Servers[_diagnosticsServerNum];
            }
            else
            {
                server = new MediatorServer();
                _diagnostics.AddServer(server);
            }

            server.ServerName = serverNameTextBox.Text;
            server.Platform = platformDropDownList.SelectedValue;
            server.IsUsingSecureShell = useSecureShellCheckBox.Checked;
            server.LogDirectory = logDirectoryTextBox.Text;
            server.Username = userNameTextBox.Text;
            // Editing with an empty password box keeps the existing password; a new server always
            // takes the box's value. For example, changing only the log directory of server 1
            // keeps its password unchanged.
            if (_diagnosticsServerNum < 0 || passwordTextBox.Text.Length > 0)
            {
                server.Password = passwordTextBox.Text;
            }
            server.PrivateKeyFile = privateKeyTextBox.Text;
            server.Domain = domainTextBox.Text;

            // Raised after all fields are copied, so listeners see the completed server.
            OnServerUpdate(new EventArgs());
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {

        }
    }
}
