/*
 * Backs a dialog that either creates a host or, when the query string has action=U, loads the host
 * named by its HostId for viewing or editing. On the first request BuildComboBoxes fills the
 * location, MIL and attribute lists, and only then does getHostData select the stored values and
 * enable or disable fields depending on whether the host is private. Postback handlers tie the
 * fields together: a location turns the MIL list on or off, a non-Windows installation locks the
 * purpose to Load Generator, and the checked purposes decide whether SSL can be changed. The OK
 * handler turns the control values into arguments for the presenter's Add or UpdateDetails and
 * closes the hosting RadWindow with a refresh request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
using IHost = IXVEVO.PC.Web.Model.Api.IHost;
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class AddHost : iPCPage
    {
        /// <summary>
        /// Sent as the platform argument; it is derived from the installation choice rather than
        /// picked by the user.
        /// </summary>
        private const string UNIX = "UNIX";
        private const string WINDOWS = "Windows";

        /// <summary>
        /// Compared with installation combo values: only INSTALLATION_UNIX_LG maps to the UNIX
        /// platform, and any installation other than INSTALLATION_WINDOWS_HOST locks the purpose
        /// list.
        /// </summary>
        private const string INSTALLATION_UNIX_LG = "Unix Load Generator";
        private const string INSTALLATION_WINDOWS_HOST = "Windows  Host";
        /// <summary>
        /// The purpose value forced for non-Windows installations, and the only purpose that, when
        /// checked alone, keeps SSL editable.
        /// </summary>
        private const string PURPOSE_LG = "Load Generator";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddHost));
        /// <summary>
        /// -1 means the id has not been parsed yet in this request.
        /// </summary>
        private int _hostID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl(@"~/PCWeb/Dialogs/DialogGeneral.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            if (!IsPostBack)
            {
                // Text the purpose checklist shows when every item is checked.
                radComboBoxHostPurpose.Localization.AllItemsCheckedString = Translate("AllItemsChecked");
                // Must run before getHostData, which selects and checks items in the lists built
                // here.
                BuildComboBoxes();
                if (IsEditMode)
                {
                    Title = this.Translate("UpdateHost");
                    getHostData();
                }

            }
            // Runs on every request, postbacks included.
            txtHostName.Focus();
        }

        public int HostID
        {
            get
            {
                // Parsed once per request; a missing HostId gives Convert.ToInt32(null) = 0, and a
                // non-numeric value throws FormatException.
                if (_hostID == -1)
                {
                    string query = Request.QueryString.ToString();
                    // Decoding the whole query before parsing also handles a fully escaped query;
                    // example: "HostId%3D7" decodes to "HostId=7", giving 7.
                    query = HttpUtility.UrlDecode(query);
                    _hostID = Convert.ToInt32(System.Web.HttpUtility.ParseQueryString(query)["HostId"]);
                }
                return _hostID;
            }
        }

        private void getHostData()
        {
            // Selecting the host here is what the private-host check below relies on, since that
            // check reads SelectedHostId.
            HostsPresenter.SetSelectedHost(HostID);
            IHost hostData = HostsPresenter.GetHost(HostID);

            txtHostName.Text = hostData.Name;
            // Status and MIL are matched by item text and installation by value; a status text
            // with no matching item makes FindItemByText return null, and reading .Value then
            // throws.
            radComboBoxHostStatus.SelectedValue = radComboBoxHostStatus.Items.FindItemByText(hostData.State).Value;
            radComboBoxHostInstallation.SelectedValue = hostData.Installation;
            radComboBoxHostMIL.SelectedValue = radComboBoxHostMIL.Items.FindItemByText(hostData.MIListnerName).Value;
            foreach (RadComboBoxItem purpose in radComboBoxHostPurpose.Items)
            {
                // Checks every purpose item whose text is contained in the host's Purpose.
                if (hostData.Purpose.Contains(purpose.Text)) { purpose.Checked = true; }
            }
            // The location is matched by name and selected by id; with no match, the first
            // location chosen in BuildComboBoxes stays selected.
            ILocation location = HostsPresenter.GetLocations().Where(l => l.Name == hostData.Location).FirstOrDefault();
            if (location != null) { radComboBoxHostLocation.SelectedValue = location.Id.ToString(); }

            var mil = radComboBoxHostMIL.FindItemByText(hostData.MIListnerName);
            if (mil != null) { mil.Selected = true; }
            // Attributes use the same ';' format that btnOK_Click writes; example: "A;B" checks
            // items A and B, and unknown names are ignored.
            foreach (var attribute in hostData.Attributes.Split(';'))
            {
                var hostAttribute = radComboBoxHostAttributes.FindItemByValue(attribute);
                if (hostAttribute != null) { hostAttribute.Checked = true; }
            }
            radComboBoxHostPriority.SelectedValue = hostData.Priority;
            // Maps the bool to the "Y"/"N" values that btnOK_Click reads back.
            radComboBoxSSL.SelectedValue = hostData.SSLEnabled ? "Y" : "N";

            // Check if the host [AUT] is private and set the fields enabled for editting
            if (((IHostsPresenter)Presenter).GetHost(((IHostsPresenter)Presenter).SelectedHostId).IsPrivateHost)
            {
                // For a private host the name and installation stay fixed, the MIL list is
                // editable again once it has a selected value, and the purpose is locked when the
                // installation equals the translated resource text, so that comparison depends on
                // the current language.
                txtHostName.Enabled = false;
                radComboBoxHostInstallation.Enabled = false;
                radComboBoxHostMIL.Enabled = false;

                if (radComboBoxHostMIL.SelectedValue != null)
                {
                    radComboBoxHostMIL.Enabled = true;
                }
                if (hostData.Installation == Translate("itemHostInstallationResource3.Text"))
                {
                    radComboBoxHostPurpose.Enabled = false;
                }
            }
            else
            {
                // Any other host is view-only: every input is disabled and the OK button and
                // message area are hidden.
                txtHostName.Enabled = false;
                radComboBoxHostInstallation.Enabled = false;
                radComboBoxHostMIL.Enabled = false;
                radComboBoxHostStatus.Enabled = false;
                radComboBoxHostLocation.Enabled = false;
                radComboBoxHostAttributes.Enabled = false;
                radComboBoxHostPurpose.Enabled = false;
                radComboBoxSSL.Enabled = false;
                radComboBoxHostPurpose.Enabled = false;
                radComboBoxHostPriority.Enabled = false;
                btnOK.Visible = false;
                msgDiv.Visible = false;
            }

        }

        protected void BuildComboBoxes()
        {
            // Each location item carries a "locationOfw" attribute holding bool.ToString() text,
            // which ComboBoxHostLocation_SelectedIndexChanged parses; the first location is
            // preselected.
            foreach (ILocation location in HostsPresenter.GetLocations())
            {
                RadComboBoxItem newLocation = new RadComboBoxItem(location.Name, location.Id.ToString());
                newLocation.Attributes.Add("locationOfw", location.IsOfw.ToString());
                radComboBoxHostLocation.Items.Add(newLocation);
            }
            if (radComboBoxHostLocation.Items.Count > 0)
                radComboBoxHostLocation.Items[0].Selected = true;

            // MIL items show the listener name and hold its id as the value that is saved.
            foreach (IMIListener ml in Presenter.GetMonitorProfilesPresenter().GetMIListeners())
            {
                RadComboBoxItem newMil = new RadComboBoxItem(ml.Name, ml.Id.ToString());
                radComboBoxHostMIL.Items.Add(newMil);
            }
            // Attribute items use the name as both text and value, so saved attributes are names.
            foreach (string attribute in HostsPresenter.ProjectHostProperties)
            {
                RadComboBoxItem newAttribute = new RadComboBoxItem(attribute, attribute);
                radComboBoxHostAttributes.Items.Add(newAttribute);
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                string hostname = txtHostName.Text;
                string installation = radComboBoxHostInstallation.SelectedValue;
                // The Unix Load Generator installation gives UNIX; any other installation, or none
                // selected, gives WINDOWS.
                string platform = ((radComboBoxHostInstallation.SelectedItem != null) && (radComboBoxHostInstallation.SelectedValue == INSTALLATION_UNIX_LG)) ? UNIX : WINDOWS;
                string state = radComboBoxHostStatus.SelectedValue;
                // Throws if the status value is not a HostState name; the catch below shows the
                // message.
                HostState hostState = (HostState)Enum.Parse(typeof(HostState), state);
                List<string> purposes = radComboBoxHostPurpose.CheckedItems.Select(purpose => purpose.Value).ToList();
                string location = (radComboBoxHostLocation.SelectedItem != null) ? radComboBoxHostLocation.SelectedValue : "";
                // Fallback MIL value used when no MIL is selected or its value is blank.
                string mil = "1000";
                if (radComboBoxHostMIL.SelectedItem != null)
                {
                    mil = !string.IsNullOrWhiteSpace(radComboBoxHostMIL.SelectedItem.Value) ? radComboBoxHostMIL.SelectedItem.Value : "1000";
                }

                // Example: A and B checked gives "A;B"; nothing checked gives "".
                string attributes = string.Join(";", radComboBoxHostAttributes.CheckedItems.Select(a => a.Value));
                // Uses the item's Text, not its Value, with "5" when nothing is selected.
                string priority = (radComboBoxHostPriority.SelectedItem != null) ? radComboBoxHostPriority.SelectedItem.Text : "5";
                bool ssl = (radComboBoxSSL.SelectedItem != null && radComboBoxSSL.SelectedValue == "Y") ? true : false;

                // Values are read before this check, so a status parse error is reported instead
                // of the missing-fields message.
                if (CheckRequiredFields())
                {
                    if (!IsEditMode)
                    {
                        // A newly created host becomes the presenter's selected host when Add
                        // returns it.
                        IHost h = HostsPresenter.Add(hostname, installation, platform, hostState, purposes, location, mil, attributes, priority, ssl);
                        if (h != null)
                        {
                            HostsPresenter.SetSelectedHost(h.Id);
                        }
                    }
                    else
                    {
                        // The update is keyed on the HostId from the query string, not on the
                        // edited name.
                        HostsPresenter.UpdateDetails(HostID, hostname, installation, platform, hostState, purposes, location, mil, attributes, priority, ssl);
                    }

                    // Closes the hosting window with refresh:true; a new Guid key keeps the block
                    // from being skipped as a duplicate.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
                }
            }
            catch (Exception ex)
            {
                // On any failure the window stays open and shows the error icon with the exception
                // message.
                errorIcon.Visible = true;
                lblNote.Text = ex.Message;
            }
        }

        private bool CheckRequiredFields()
        {
            // Only the host name and at least one checked purpose are required.
            if (string.IsNullOrEmpty(txtHostName.Text) ||
                  (radComboBoxHostPurpose.CheckedItems.Count == 0))
            {
                errorIcon.Visible = true;
                lblNote.Text = Translate("MissingRequired");
                return false;
            }
            return true;
        }
        #region Begin personal region
        protected void ComboBoxHostLocation_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // The MIL list is enabled only when the chosen location's attribute parses as true; an
            // item without the attribute makes bool.Parse throw.
            radComboBoxHostMIL.Enabled = bool.Parse(((RadComboBox)sender).SelectedItem.Attributes["locationOfw"]);
        }

        protected void ComboBoxHostInstallation_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // Both paths clear the checked purposes: a non-Windows installation leaves only Load
            // Generator checked and locks the list, while a Windows host leaves it empty and
            // editable.
            if ((radComboBoxHostInstallation.SelectedItem != null) && (radComboBoxHostInstallation.SelectedValue != INSTALLATION_WINDOWS_HOST))
            {
                radComboBoxHostPurpose.ClearCheckedItems();
                var hostPurpose = radComboBoxHostPurpose.Items.FirstOrDefault(a => a.Value == PURPOSE_LG);
                if (hostPurpose != null)
                {
                    hostPurpose.Checked = true;
                }
                radComboBoxHostPurpose.Enabled = false;
            }
            else
            {
                radComboBoxHostPurpose.ClearCheckedItems();
                radComboBoxHostPurpose.Enabled = true;
            }
        }
        protected void ComboBoxHostPurpose_ItemChecked(object sender, EventArgs e)
        {
            var items = radComboBoxHostPurpose.CheckedItems;
            // SSL stays editable only when Load Generator is the single checked purpose; example:
            // Load Generator plus any other purpose resets SSL to "N" and disables it.
            if (items.Select(a=> a.Value).Count() == 1)
            {
                if (items.Select(a => a.Value).First() == PURPOSE_LG)
                {
                    radComboBoxSSL.Enabled = true;
                    return;
                }
            }
            radComboBoxSSL.SelectedValue = "N";
            radComboBoxSSL.Enabled = false;
        }
        #endregion End personal region

        /// <summary>
        /// Fetched from Presenter on every access.
        /// </summary>
        protected IHostsPresenter HostsPresenter
        {
            get { return Presenter.GetHostsPresenter(); }
        }
        private bool IsEditMode
        {
            get
            {
                // Case-sensitive: only exactly "U" means edit mode, and a missing action means add
                // mode.
                return Request.QueryString["action"] == "U";
            }
        }
    }
}
