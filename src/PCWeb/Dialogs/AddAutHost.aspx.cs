/*
 * Backs a dialog that collects a host's name, logical name, platform, protocol, OS type, prompt,
 * user and password and passes them to the host presenter's Add. On the first request it fills the
 * protocol list for Windows and binds the OS type list. A platform change posts back and rebuilds
 * the protocol list and shows or hides the UNIX-only section. The OK handler reads the controls,
 * checks the required fields, calls Add and then registers the client RefreshActiveView() script;
 * any failure only writes a message to lblNote.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AddAutHost : iPCPage
    {
        /// <summary>
        /// These must equal the values the platform combo box produces: BuildProtocolComboBox
        /// switches on them, and if neither matches, the protocol list is left empty.
        /// </summary>
        private const string UNIX = "UNIX";
        private const string WINDOWS = "Windows";

        /// <summary>
        /// Each protocol item uses the same string for Text and Value, so the value passed to Add
        /// is exactly one of these literals.
        /// </summary>
        private const string UNIX_PROTOCOL_RLOGIN = "rlogin";
        private const string UNIX_PROTOCOL_SSH = "SSH";
        private const string UNIX_PROTOCOL_TELNET = "Telnet";

        /// <summary>
        /// SSH appears in both lists with the same string, so the value sent to Add does not show
        /// which platform offered it.
        /// </summary>
        private const string WIN_PROTOCOL_NETBIOS = "NetBIOS";
        private const string WIN_PROTOCOL_SSH = "SSH";
        private const string WIN_PROTOCOL_WMI = "WMI";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddAutHost));

        /// <summary>
        /// Bound to radComboBoxOsType only on the first request; postbacks keep the bound items,
        /// and the default picked in Page_Load is one of these entries.
        /// </summary>
        private List<string> UNIX_OS_TYPES = new List<string>() { "AIX"
                                            , "FreeBSD"
                                            , "IXVEVO/UX"
                                            , "IXVEVO/UX 64-bit"
                                            , "IXVEVO-UX"
                                            , "Linux"
                                            , "MacUSX"
                                            , "NO"
                                            , "NonStopOS"
                                            , "OPENSERVER"
                                            , "Rad Hat Enterprise Linux"
                                            , "SCO"
                                            , "SGI lrix"
                                            , "Sun Solaris"
                                            , "SUNOS"
                                            , "Tru64 5.x"
                                            , "Tru64 pre 4.x (Digital)"
                                             };
        /// <summary>
        /// Sent as the OS type whenever the platform is not UNIX, whatever the OS type combo box
        /// shows.
        /// </summary>
        private string WINDOWS_TYPE_NT = "NT";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, unlike the control setup below.
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl(@"~/PCWeb/Dialogs/DialogGeneral.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            // Runs on the first request only, so the user's selections survive later postbacks.
            if (!IsPostBack)
            {
                // The form starts on the Windows protocol list with the UNIX section hidden.
                BuildProtocolComboBox(WINDOWS);
                txtUnixPrompt.Text = "#"; //Default
                radComboBoxOsType.DataSource = UNIX_OS_TYPES;
                radComboBoxOsType.DataBind();
                radComboBoxOsType.SelectedValue = "SUNOS"; //Default

            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                string hostname = txtHostName.Text;
                string logicalName = txtLogicalName.Text;
                string platform = radComboBoxPlatform.SelectedValue;
                string protocol = radComboBoxProtocol.SelectedValue;
                // Example: platform UNIX with "AIX" selected gives "AIX"; platform Windows gives
                // "NT"; UNIX with nothing selected also falls back to "NT".
                string osType = (radComboBoxPlatform.SelectedValue == UNIX) && (radComboBoxOsType.SelectedItem != null) ? radComboBoxOsType.SelectedValue : WINDOWS_TYPE_NT;
                // The prompt box is read only for UNIX; other platforms always send "#", the same
                // value as the default.
                string unixPrompt = radComboBoxPlatform.SelectedValue == UNIX ? txtUnixPrompt.Text : "#";
                string user = txtUser.Text;
                string password = txtPassword.Text;

                // All values are read before this check; on failure lblNote already holds the
                // message, Add is skipped and no refresh script runs.
                if (CheckRequiredFields())
                {
                    AutHostsPresenter.Add(hostname, logicalName, platform, protocol, osType, unixPrompt, user, password);
                    // A new Guid key each time keeps the script block from being skipped as an
                    // already registered duplicate.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "RefreshActiveView();", true);
                }
            }
            catch (Exception ex)
            {
                // An exception from Add or from reading the controls leaves the dialog open with
                // only the exception message shown.
                lblNote.Text = ex.Message;
            }
        }

        /// <summary>
        /// Host name, logical name, user and password are always required, and the prompt only for
        /// UNIX; whitespace-only text passes because only null or empty is rejected.
        /// </summary>
        private bool CheckRequiredFields()
        {
            if (string.IsNullOrEmpty(txtHostName.Text) ||
                string.IsNullOrEmpty(txtLogicalName.Text) ||
                  string.IsNullOrEmpty(txtUser.Text)
                || string.IsNullOrEmpty(txtPassword.Text)
                ||
                (radComboBoxPlatform.SelectedValue == UNIX && string.IsNullOrEmpty(txtUnixPrompt.Text))
                )
            {
                lblNote.Text = Translate("MissingRequired");
                return false;
            }
            return true;
        }

        protected void ComboBoxPlatform_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // Rebuilding drops the previous protocol choice and selects the new platform's
            // default.
            BuildProtocolComboBox(radComboBoxPlatform.SelectedValue);
        }


        /// <summary>
        /// The list is cleared first so switching platforms never mixes the two protocol sets.
        /// </summary>
        private void BuildProtocolComboBox(string platform)
        {
            radComboBoxProtocol.Items.Clear();

            switch (platform)
            {
                case UNIX:
                    radComboBoxProtocol.Items.Add(new RadComboBoxItem
                    {
                        Text = UNIX_PROTOCOL_RLOGIN,
                        Value = UNIX_PROTOCOL_RLOGIN

                    });

                    radComboBoxProtocol.Items.Add(new RadComboBoxItem
                    {
                        Text = UNIX_PROTOCOL_SSH,
                        Value = UNIX_PROTOCOL_SSH

                    });

                    radComboBoxProtocol.Items.Add(new RadComboBoxItem
                    {
                        Text = UNIX_PROTOCOL_TELNET,
                        Value = UNIX_PROTOCOL_TELNET

                    });
                    // Index 2 is Telnet because of the order the items were added above;
                    // reordering them changes the default.
                    radComboBoxProtocol.Items[2].Selected = true; //Default

                    // Shows the section holding the UNIX-only inputs, whose prompt
                    // CheckRequiredFields then requires.
                    divUnix.Visible = true;

                    break;

                case WINDOWS:
                    radComboBoxProtocol.Items.Add(new RadComboBoxItem
                    {
                        Text = WIN_PROTOCOL_NETBIOS,
                        Value = WIN_PROTOCOL_NETBIOS
                    });

                    radComboBoxProtocol.Items.Add(new RadComboBoxItem
                    {
                        Text = WIN_PROTOCOL_SSH,
                        Value = WIN_PROTOCOL_SSH

                    });

                    radComboBoxProtocol.Items.Add(new RadComboBoxItem
                    {
                        Text = WIN_PROTOCOL_WMI,
                        Value = WIN_PROTOCOL_WMI

                    });
                    // Index 0 is NetBIOS by add order.
                    radComboBoxProtocol.Items[0].Selected = true; //Default

                    divUnix.Visible = false;
                    break;
            }    

        }

        /// <summary>
        /// The presenter is fetched from Presenter on every access and is not cached.
        /// </summary>
        protected IXVEVO.PC.Web.Presentation.Api.IAUTHostPresenter AutHostsPresenter
        {
            get { return Presenter.GetAUTHostsPresenter(); }
        }
    }
}
