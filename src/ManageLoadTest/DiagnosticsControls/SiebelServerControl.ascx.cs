/*
 * Lets a user add or edit one Siebel server entry of the diagnostics object kept in session under
 * "DiagnosticsMediator". It follows the same flow as the other server controls: Page_Load binds
 * the session object and fills the lists once, SetServerInfo saves the chosen index in session and
 * loads or blanks the form, and btnOk_Click writes the form back. It adds a server type and a
 * server id: the id box is usable only for the "Application" type, and an Application server's id
 * must differ from every other server's id before anything is saved. UpdateStates is overridden so
 * each refresh also applies the server-type rule.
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
    public partial class Siebel : DiagnosticsMediatorControl
    {
        /// <summary>
        /// Taken from session on every Page_Load and null when the session object is not a
        /// DiagnosticsSiebel.
        /// </summary>
        private DiagnosticsSiebel _diagnostics;
        /// <summary>
        /// Kept in Session["diagnosticsServerNum"] as well, since this field does not survive a
        /// postback.
        /// </summary>
        private int _diagnosticsServerNum;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "ServerControl.js", this.ResolveUrl("~/ManageLoadTest/DiagnosticsControls/ServerControl.js"));

            DomainCustomFieldValidator.Attributes["ControlToValidate_ElemId"] = domainTextBox.ClientID;
            // Gives the client-side id validator the rendered id of the server-id box, in the same
            // way as the domain validator above.
            ServerIdCustomValidator.Attributes["ControlToValidate_ElemId"] = serverIDTextBox.ClientID;
            _diagnostics = (Session["DiagnosticsMediator"] is DiagnosticsSiebel) ? Session["DiagnosticsMediator"] as DiagnosticsSiebel : null;
        
            // Attached on every request, because handlers are not kept across postbacks.
            passwordTextBox.PreRender += Password_PreRender;
            if (!IsPostBack)
            {
                Initialize();
            }
        }

        private void Password_PreRender(object sender, EventArgs e)
        {
            // Removes any value attribute at render time so a loaded password is not written into
            // the page markup.
            passwordTextBox.Attributes.Remove("value");
        }

        private void Initialize()
        {
            // Both lists are cleared before filling so repeated calls never duplicate items.
            serverTypeDropDownList.Items.Clear();
            serverTypeDropDownList.Items.Add("Application");
            serverTypeDropDownList.Items.Add("Web");
            serverTypeDropDownList.SelectedValue = "Application";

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
            // Saved as a string, for example 3 becomes "3", and read back by btnOk_Click and
            // IsServerIdUnique.
            Session["diagnosticsServerNum"] = _diagnosticsServerNum + "";

            if (_diagnosticsServerNum >= 0 && _diagnostics.Servers.Count > 0)
            {
                // Entries in this list are treated as SiebelMediatorServer; the cast is what gives
                // access to ServerType and ServerId.
                SiebelMediatorServer server = (SiebelMediatorServer)_diagnostics.Servers[_diagnosticsServerNum];

                serverNameTextBox.Text = server.ServerName;
                serverTypeDropDownList.SelectedValue = server.ServerType;
                serverIDTextBox.Text = server.ServerId;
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
                serverTypeDropDownList.SelectedValue = "Application";
                serverIDTextBox.Text = "";
                platformDropDownList.SelectedValue = "Windows";
                useSecureShellCheckBox.Enabled = false;
                useSecureShellCheckBox.Checked = false;
                logDirectoryTextBox.Text = "";
                userNameTextBox.Text = "";
                passwordTextBox.Text = "";
                privateKeyTextBox.Text = "";
                domainTextBox.Text = "";
            }
            // Because of the override below, this also enables or clears the server-id box to
            // match the loaded server type.
            UpdateStates(useSecureShellCheckBox, privateKeyTextBox, platformDropDownList, domainTextBox);
        }

        protected override void UpdateStates(CheckBox useSecureShellCheckBox, TextBox privateKeyTextBox,
            DropDownList platformDropDownList, TextBox domainTextBox)
        {
            // The base refresh runs first, then the Siebel server-type rule.
            base.UpdateStates(useSecureShellCheckBox, privateKeyTextBox, platformDropDownList, domainTextBox);
            UpdateSiebelServerTypeState();
        }
        protected void UpdateSiebelServerTypeState()
        {
            // Only "Application" servers carry an id; any other type (here only "Web") has its id
            // blanked and locked, so a stale id is never saved with it.
            if (serverTypeDropDownList.SelectedValue.Equals("Application"))
            {
                serverIDTextBox.Enabled = true;
                serverIDTextBox.BackColor = System.Drawing.Color.Transparent;
            }
            else
            {
                serverIDTextBox.Text = "";
                serverIDTextBox.Enabled = false;
                serverIDTextBox.BackColor = System.Drawing.Color.Gray;
            }
        }

        protected void useSecureShellCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSecureShellState(useSecureShellCheckBox, privateKeyTextBox);
        }

        protected void SiebelPlatformDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the platform always clears secure shell before the states are refreshed.
            useSecureShellCheckBox.Checked = false;
            UpdateStates(useSecureShellCheckBox, privateKeyTextBox, platformDropDownList, domainTextBox);
        }

        protected void SiebelServerTypeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSiebelServerTypeState();
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            object obj = Session["diagnosticsServerNum"];
            // A missing entry counts as -1, meaning a new server.
            _diagnosticsServerNum = (obj != null) ? Convert.ToInt32(obj) : -1;

            // Nothing is written unless the id passes the uniqueness check; on failure the form
            // stays as entered and an alert is shown.
            if (IsServerIdUnique(serverIDTextBox.Text))
            {
                SiebelMediatorServer server;

                if (_diagnosticsServerNum >= 0)
                {
                    server = (SiebelMediatorServer)_diagnostics.Servers[_diagnosticsServerNum];
                }
                else
                {
                    server = new SiebelMediatorServer();
                    _diagnostics.AddServer(server);
                }

                server.ServerName = serverNameTextBox.Text;
                server.ServerType = serverTypeDropDownList.SelectedValue;
                server.ServerId = serverIDTextBox.Text;
                server.Platform = platformDropDownList.SelectedValue;
                server.IsUsingSecureShell = useSecureShellCheckBox.Checked;
                server.LogDirectory = logDirectoryTextBox.Text;
                server.Username = userNameTextBox.Text;
                // When editing, an empty password box keeps the stored password; a new server
                // always takes the box's text.
                if (_diagnosticsServerNum < 0 || passwordTextBox.Text.Length > 0)
                {
                    server.Password = passwordTextBox.Text;
                }
                server.PrivateKeyFile = privateKeyTextBox.Text;
                server.Domain = domainTextBox.Text;

                OnServerUpdate(new EventArgs());
            }
            else
            {
                string error = GetLocalResourceObject("EX_SERVER_ID_MUST_BE_UNIQUE") as string;
                // Uses the localized message when the resource exists, otherwise the built-in
                // English text.
                UIHelper.ExecuteJavascriptBlock(this, "alert('" + (error ?? "Server Id must be unique") + "')");
            }
        }

        /// <summary>
        /// Returns true when the id may be saved. Keeping the edited server's own id passes at
        /// once, and any non-Application type passes because its id is blanked. Otherwise every
        /// server is scanned for an exact, case-sensitive match. Example: with ids "A" and "B",
        /// editing server 0 (id "A") and typing "B" as an Application server fails the first test,
        /// then matches server 1 and returns false.
        /// </summary>
        private bool IsServerIdUnique(string serverId)
        {
            object obj = Session["diagnosticsServerNum"];
            // Re-reads the index from session so the check works regardless of the field's state
            // in this request.
            _diagnosticsServerNum = (obj != null) ? Convert.ToInt32(obj) : -1;

            if (_diagnosticsServerNum >= 0 && ((SiebelMediatorServer)_diagnostics.Servers[_diagnosticsServerNum]).ServerId.Equals(serverId))
            {
                return true;
            }

            if (!serverTypeDropDownList.SelectedValue.Equals("Application"))
            {
                return true;
            }

            // The edited server is in this list too, but the first check already returned when its
            // id was unchanged, so it can only match here if its id differs from the typed one.
            foreach (SiebelMediatorServer server in _diagnostics.Servers)
            {
                if (server.ServerId.Equals(serverId))
                {
                    return false;
                }
            }
            return true;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {

        }

    }
}
