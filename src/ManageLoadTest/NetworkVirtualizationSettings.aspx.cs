/*
 * Code-behind for a page where the user switches network virtualization on or off for the current
 * load test, picks its mode, and maintains a grid of virtual locations held by
 * LoadTestObject.LocationManager. The first request reloads that data. Toolbar and grid events
 * then add, rename, duplicate, delete or update locations through the manager, with hidden fields
 * carrying the edit mode, the pending new location id and encrypted XML between client script and
 * server. OnPreRender runs after those handlers and sends the encrypted configuration, the
 * location names and the next free id to the browser as script variables.
 * StoreNetworkVirtualizationData is called only from btnOk_OnClick, and all encryption and
 * decryption goes through the reflection-based ShunraCryptString.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.NV;
using IXVEVO.PC.Utilities;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    /// <summary>
    /// <p>
    /// Notice when inheriting this class an instance of "LoadTestObject" is already defined (ManageLoadTestBase.LoadTestObject).
    /// The instance represents the current load test being operated upon.
    /// </p>
    /// </summary>
    public class NetworkVirtualizationSettings : ManageLoadTestBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(NetworkVirtualizationSettings));

        /// <summary>
        /// Positions of the name and description cells among all rendered cells of a grid row.
        /// GetSelectedRowName, GetSelectedRowsNames and GetSelectedRowDescription read the cell
        /// Text at these indexes, so they must match the grid's column order.
        /// </summary>
        private const int NAME_CELL_INDEX = 4;
        private const int DESCRIPTION_CELL_INDEX = 5;

        /// <summary>
        /// Values kept in hidLocationMode: AddVirtualLocation sets NEW and EditSelectedRow sets
        /// UPDATE. GridViewControl_Command, GridViewControl_ItemCommand and
        /// hidModifiedLocationXML_ValueChanged branch on them.
        /// </summary>
        private const string LOCATION_MODE_NEW = "NEW";
        private const string LOCATION_MODE_UPDATE = "UPDATE";

        //state names
        private const string VIEW_STATE_SELECTED_LOCATION_ID = "Locations_SelectedRowId";

        //message format
        private const string MSG_INFO_FORMAT = "<table class='InfoMessage' style='width:100%;'><tr><td width='3%'><img src='../Images/OneVoice/stat_info_16.png' /></td><td><font color='#0096d6'>{0}</font></td></tr></table>";

        //illegal characters in location names
        private const string ILLEGAL_CHARS = "~`!@#$%^&*()-+=<>/\\[]\"{}:;',?|";
        /// <summary>
        /// Session key caching the non-community virtual-user count. It is queried again when
        /// missing or when the cached text is "0", so a zero result is re-checked on every use,
        /// while a positive count stays for the rest of the session.
        /// </summary>
        private const string TOTAL_LR_NON_COMMUNITY_LICENSE = "Total LR non community license";

        protected UpdatePanel NVLocationsState;
        protected Label lblNetworkVirtualizationModeHeader;
        protected Label spanNvOn;
        protected Label spanNvOff;
        protected UpdatePanel UpdatePanelGlobalSettings;
        protected RadioButtonList radioListStates;
        protected Label linkNVRuntimeSettings;
        protected UpdatePanel UpdatePanelLocations;
        protected Label lblVirtualLocationsHeader;
        protected RadToolBar toolbar;
        protected RadGrid gridLocations;
        /// <summary>
        /// The hidden fields link client script and server. The two XML fields receive encrypted
        /// XML that their ValueChanged handlers decrypt. hidNvState holds "True"/"False" for
        /// bool.Parse, hidIsLocationAssigned holds "1"/"0", and HidNewLocationId holds the id of a
        /// location being created, or "-1" once none is pending.
        /// </summary>
        protected HiddenField hidModifiedLocationXML;
        protected HiddenField hidModifiedConfigXML;
        protected HiddenField hidLocationMode;
        protected HiddenField hidIsLocationAssigned;
        protected HiddenField hidNumOfImportedLocations;
        protected HiddenField hidNvState;
        protected HiddenField HidNewLocationId;
        protected UpdatePanel UpdatePanelActions;
        protected HelpButton HelpButton1;
        protected Label lblMainMessage;
        protected Button btnOk;
        protected Button btnCancel;
        protected Button btnRefresh;

        #region Event-handlers

        /// <summary>
        /// Sets up the locations grid once per request, before any state is loaded, and passes the
        /// current culture name to client script.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            
            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.Skin = "HPX";
            GridViewControl.EnableEmbeddedSkins = false;
            GridViewControl.EnableEmbeddedBaseStylesheet = false;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;

            //Adding custom culture info, so javascript can use it for number formatting
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            // The script block gets a new Guid key so that it never collides with another
            // registered block. It uses CurrentCulture (number formatting), while the grid uses
            // CurrentUICulture.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), Guid.NewGuid().ToString(), "var localeName = '" + currentCulture.Name + "';", true);
        }


        /// <summary>
        /// <p>Handles the Load page event.</p>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Page_Load runs on every request and comes before the postback event handlers, so the
            // toolbar enablement computed here reflects the grid selection as it stood at load
            // time.
            RegisterJavaScriptAndSkins();
            UpdateToolbarState();
            HelpTopic = Resources.HELP_TOPIC_NETWORK_VIRTUALIZATION;
            // Cleared on each request. Handlers that run later in the same request refill it
            // through SetInfoMessage.
            lblMainMessage.Text = "";

            // A read-only load test hides the OK button, so btnOk_OnClick cannot store changes.
            if(LoadTestObject.IsReadOnly)
                btnOk.Visible = false;
            else
                btnOk.Visible = true;

            if (!IsPostBack)
            {
                PageHeaderManager.RegisterStylesheetLink(this, "StartPageStyles.css", ResolveUrl("~/HTML/StartPage/style/style.css"), true);

                // Runs only on the initial request, so postbacks do not trigger this reload from
                // the location manager.
                LoadTestObject.LocationManager.ReloadNetworkVirtualizationData();
                NetworkVirtualizationState state = LoadTestObject.LocationManager.NetworkVirtualizationState;

                // Written as "True" or "False" via bool.ToString, which is the form btnOk_OnClick
                // parses with bool.Parse.
                hidNvState.Value = (state == NetworkVirtualizationState.None ? false : true).ToString();

                // When the state is None, the radio list keeps its default selection.
                if (state != NetworkVirtualizationState.None)
                {
                    radioListStates.SelectedValue = state.ToString();
                }

                //update ToolTips and style
                radioListStates.Items[0].Text =
                    String.Format("<span></span><b>{1}</b> <img src='{2}' title='{3}' style='margin-bottom:-2px'/> <br><font size='2'>{0}</font>",
                        Translate("radioBtnResource1.Text"), Translate("GroupText"), "../Images/SVG/Default/status-alert.svg", Translate("PerGroupWarning"));
               
                // The radio items are addressed by index, so the list must contain at least two
                // items. Only the first item carries the warning icon.
                radioListStates.Items[1].Text =
                    String.Format("<span></span><b>{1}</b> <br><font size='2'>{0}</font>",
                        Translate("radioBtnResource2.Text"), Translate("LoadGeneratorText"));

                toolbar.Style.Add("margin-left","6px");
                toolbar.Style.Add("margin-right", "6px");
            }
        }

        /// <summary>
        /// Runs after all postback event handlers, so the script variables sent below reflect any
        /// changes those handlers made during this request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            RegisterCunfigurationDataOnClient();
            RegisterLocationsOnClient();
            RegisterNextLocationIdOnClient();
        }

        private void RegisterCunfigurationDataOnClient()
        {
            _logger.Entry("RegisterCunfigurationDataOnClient");

            _logger.Debug(
                string.Format("Configuration XML of LoadTest {0} is: {1}",
                LoadTestObject.LoadTestID, LoadTestObject.LocationManager.ConfigXml));

            // The configuration XML reaches the client only in its encrypted form.
            string data = ShunraCryptString("Encrypt", LoadTestObject.LocationManager.ConfigXml);

            _logger.Debug(
                string.Format("Configuration XML after encryption of LoadTest {0} is: {1}",
                LoadTestObject.LoadTestID, data));

            // The JavaScriptStringEncode call below escapes quotes and backslashes, so the
            // encrypted text can sit inside the single-quoted literal. readOnly is always sent as
            // false.
            string strJSON = "'data': '{0}', 'readOnly': false";

            strJSON = string.Format(strJSON,
                            HttpUtility.JavaScriptStringEncode(data));

            var str = "var jsonConfigurationInfo = { " + strJSON + " };";

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), str, true);

            _logger.Exit("RegisterCunfigurationDataOnClient");
        }

        private void RegisterLocationsOnClient()
        {
            // Builds an array literal of location names. For names A and B the loop produces "new
            // Array('A', 'B', " and the Substring drops the trailing ", ", giving "new Array('A',
            // 'B');". With no locations the result is "new Array();".
            string str = "var locationsArray = new Array(";
            if (LoadTestObject.LocationManager.GetVirtualLocations().Count > 0)
            {
                foreach (VirtualLocation location in LoadTestObject.LocationManager.GetVirtualLocations())
                {
                    str += String.Format("'{0}', ", HttpUtility.JavaScriptStringEncode(location.Name));
                }
                str = str.Substring(0, str.Length - 2);
            }
            str += ");";

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), str, true);
        }
        private void RegisterNextLocationIdOnClient()
        {
            // The id comes straight from GetNextLocationId as a number, so no quoting or encoding
            // is needed.
            string str = "var nextLocationId = {0};";
            str = string.Format(str, 
                LoadTestObject.LocationManager.GetNextLocationId());

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), str, true);
        }


        /// <summary>
        /// <p>The method adds the various JavaScript and CSS files to the client.</p>
        /// </summary>
        private void RegisterJavaScriptAndSkins()
        {
            // Registered on every request, postbacks included, together with the grid and toolbar
            // skins.
            PageHeaderManager.RegisterJavascriptInclude(this, "NetworkVirtualizationSettings.aspx.js", ResolveUrl("~/ManageLoadTest/NetworkVirtualizationSettings.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.HPXPCCommon);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.HPXPCCommon);
        }

        #endregion Event-handlers

        #region Controls - event handlers

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Every toolbar item is expected to be a RadToolBarButton; its CommandName selects the
            // action.
            string commandName = (e.Item as RadToolBarButton).CommandName;
            switch (commandName)
            {
                case "Add":
                    {
                        AddVirtualLocation();
                        // The rebind reloads rows through GridViewControl_NeedDataSource, so the
                        // grid shows the manager's updated list.
                        GridViewControl.Rebind();
                        break;
                    }
                case "Rename":
                    {
                        EditSelectedRow();
                        GridViewControl.Rebind();
                        break;
                    }
                case "Edit":
                    {
                        //Invoke NV License if needed
                        if (Session[TOTAL_LR_NON_COMMUNITY_LICENSE] == null)
                        {
                            Session[TOTAL_LR_NON_COMMUNITY_LICENSE] = LoadTestObject.LocationManager.GetTotalLRNonCommunityVUsers();
                        }
                        else if (Session[TOTAL_LR_NON_COMMUNITY_LICENSE].ToString() == "0")
                        {
                            Session[TOTAL_LR_NON_COMMUNITY_LICENSE] = LoadTestObject.LocationManager.GetTotalLRNonCommunityVUsers();
                        }

                        // The unboxing cast requires that the cached session value be a boxed int.
                        // InvokeNVLicense receives true only when the count is above zero, and a
                        // false result is only logged; the switch continues normally.
                        if (!NVLocationsUtils.InvokeNVLicense(((int)Session[TOTAL_LR_NON_COMMUNITY_LICENSE]) > 0))
                        {
                            _logger.Error("LoadRunner License (non-community) must be available in Performance Center to work with NV.");
                        }
                        break;
                    }
                case "Duplicate":
                    {
                        DuplicateVirtualLocations();
                        SetInfoMessage(Translate("LocationDuplicated"));
                        break;
                    }
                case "Delete":
                    {
                        DeleteVirtualLocation();
                        SetInfoMessage(Translate("LocationDeleted"));
                        break;
                    }
                // Import has no server-side work in this switch.
                case "Import":
                    {
                        //This is rendered in client via Telerik Window
                        break;
                    }
            }
        }

        private void DeleteVirtualLocation()
        {
            // Deletes every selected location by its grid ID key, then rebinds so the removed rows
            // disappear.
            LoadTestObject.LocationManager.DeleteVirtualLocations(GetSelectedRowIDs());
            GridViewControl.Rebind();
        }

        private void DuplicateVirtualLocations()
        {
            // Duplicates every selected location, then rebinds so the copies appear in the grid.
            LoadTestObject.LocationManager.DuplicateVirtualLocations(GetSelectedRowIDs());
            GridViewControl.Rebind();
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Telerik raises this event whenever the grid is rebound, so the grid always shows the
            // manager's current list.
            GridViewControl.DataSource = GetListDataSource();
        }

        /// <summary>
        /// Makes the header "select all" checkbox post back at once, so the selection change
        /// reaches the server. It assumes a column named "SelectionColumn" whose first control is a
        /// CheckBox.
        /// </summary>
        protected void GridViewControl_ItemCreated(object sender, GridItemEventArgs e)
        {
            //add autopostback to select check box in the header
            if (e.Item is GridHeaderItem)
            {
                ((CheckBox)((GridHeaderItem)e.Item)["SelectionColumn"].Controls[0]).AutoPostBack = true;
            }
        }

        protected void GridViewControl_Command(object source, GridCommandEventArgs e)
        {
            _logger.Entry("GridViewControl_Command");

            // Reads the name and description text boxes from the edit form of the row being
            // committed.
            var editBoxes = (Control)e.Item;
            TextBox name = (TextBox)editBoxes.FindControl("txtNewName");
            TextBox description = (TextBox)editBoxes.FindControl("txtNewDescription");

            string newName = name.Text;
            // The description is HTML-encoded before both the length check and storage, so a
            // character such as "&" counts as five characters toward the 180 limit.
            string newDescription = HttpUtility.HtmlEncode(description.Text);
            //if the name is empty or not legal ignore it - don't rebind - and return to edit mode
            if (string.IsNullOrEmpty(newName) || newName.Length > 50 || newName == "None" ||
                newDescription.Length > 180 || !IsLegalChars(newName) ||
                ((LoadTestObject.LocationManager.IsLocationNameExists(newName) &&
                 ((ViewState[VIEW_STATE_SELECTED_LOCATION_ID] != null && LoadTestObject.LocationManager.GetVirtualLocation((int)ViewState[VIEW_STATE_SELECTED_LOCATION_ID]).Name != newName) 
                 || (!string.IsNullOrWhiteSpace(HidNewLocationId.Value) && int.Parse(HidNewLocationId.Value) != -1 && LoadTestObject.LocationManager.GetVirtualLocation(int.Parse(HidNewLocationId.Value)).Name != newName)))))
            {
                // Cancelling the command keeps the row in edit mode, with no rebind and no change
                // to the location. The condition rejects a name that is empty, longer than 50
                // characters, equal to "None", or containing a character IsLegalChars refuses. It
                // also rejects a name already used by another location. For example, if location 3
                // is named "A" and the user types "B" while "B" exists, the selected name "A"
                // differs from "B", so the command is cancelled. Keeping "A" passes, because the
                // existing name belongs to the row itself.
                e.Canceled = true;
                _logger.Exit("GridViewControl_Command");
                return;
            }
            if (hidLocationMode.Value == LOCATION_MODE_UPDATE)
            {
                // UPDATE mode renames the location whose id GridViewControl_SelectedIndexChanged
                // stored in view state.
                LoadTestObject.LocationManager.RenameVirtualLocation((int)ViewState[VIEW_STATE_SELECTED_LOCATION_ID], newName, newDescription);
                GridViewControl.Rebind();
                SetInfoMessage(Translate("LocationRenamed"));
            }
            else if (hidLocationMode.Value == LOCATION_MODE_NEW)
            {
                //the id of the new location is created when the user starts creating a new location
                if (string.IsNullOrWhiteSpace(HidNewLocationId.Value))
                {
                    _logger.Exit("GridViewControl_Command");
                    return;
                }
                // The placeholder location that AddVirtualLocation created under this id now gets
                // its real name and description.
                int id = int.Parse(HidNewLocationId.Value);
                LoadTestObject.LocationManager.RenameVirtualLocation(id, newName, newDescription);

                //Invoke NV License if needed
                if (Session[TOTAL_LR_NON_COMMUNITY_LICENSE] == null)
                {
                    Session[TOTAL_LR_NON_COMMUNITY_LICENSE] = LoadTestObject.LocationManager.GetTotalLRNonCommunityVUsers();
                }
                else if (Session[TOTAL_LR_NON_COMMUNITY_LICENSE].ToString() == "0")
                {
                    Session[TOTAL_LR_NON_COMMUNITY_LICENSE] = LoadTestObject.LocationManager.GetTotalLRNonCommunityVUsers();
                }

                if (!NVLocationsUtils.InvokeNVLicense(((int)Session[TOTAL_LR_NON_COMMUNITY_LICENSE]) > 0))
                {
                    _logger.Error("LoadRunner License (non-community) must be available in Performance Center to work with NV.");
                }

                // Runs the client function showShunraLocationDialog once the response loads.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
                    "showShunraLocationDialog();", true);

                SetInfoMessage(Translate("NewLocationAdded"));
            }
            else
            {
                // Reached only when hidLocationMode holds neither NEW nor UPDATE.
                SetInfoMessage(Translate("OperationFailure"));
            }
            _logger.Exit("GridViewControl_Command");
        }

        protected void GridViewControl_ItemCommand(object source, GridCommandEventArgs e)
        {
            if (e.CommandName == "Cancel")
            {
                // A cancelled edit simply closes the row, except while a new location is pending.
                e.Item.Edit = false;
                if (string.IsNullOrWhiteSpace(HidNewLocationId.Value))
                {
                    return;
                }
                int tmpInt = int.Parse(HidNewLocationId.Value);
                // If the cancelled row is a location still being created, its empty placeholder is
                // removed. HidNewLocationId is then reset to "-1", so later handlers no longer
                // treat it as pending. For example, Add creates empty location 7, and Cancel
                // deletes location 7.
                if (hidLocationMode.Value == LOCATION_MODE_NEW && tmpInt != -1)
                {
                    foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
                    {
                        if (item.GetDataKeyValue("ID").ToString() == tmpInt.ToString())
                        {
                            LoadTestObject.LocationManager.DeleteVirtualLocations(new List<int> { tmpInt });
                            HidNewLocationId.Value = "-1";
                        }
                    }
                }
            }
        }

        protected void GridViewControl_SelectedIndexChanged(object source, EventArgs e)
        {
            _logger.Entry("GridViewControl_SelectedIndexChanged");
            // Remembers the selected id across postbacks; the UPDATE branch of
            // GridViewControl_Command renames the location with this id.
            ViewState.Add(VIEW_STATE_SELECTED_LOCATION_ID, GetSelectedRowID());
            string locationName = GetSelectedRowName();
            string locationDesc = GetSelectedRowDescription();
            // The location is looked up by the name read from the grid cell, not by its id.
            string locationXML = LoadTestObject.LocationManager.GetVirtualLocation(locationName).XML;

            // Becomes "1" if any of the selected locations is assigned, otherwise "0".
            hidIsLocationAssigned.Value = LoadTestObject.LocationManager.IsLocationAssigned(GetSelectedRowsNames()) ? "1" : "0";
            _logger.Debug(
                string.Format("Current Location XML of Location {0} is: {1}",
                locationName, locationXML));

            string data = ShunraCryptString("Encrypt", locationXML);

            _logger.Debug(
                string.Format("Current Location XML of Location {0} after encryption is: {1}",
                locationName, data));

            // Builds the selected location's details as a script object. The name, description and
            // encrypted XML are escaped for single-quoted literals, and selectedRowName is set
            // alongside it.
            string strJSON = "'id': {0}, 'name': '{1}', 'description': '{2}', 'data': '{3}', 'readOnly': false";

            strJSON = string.Format(strJSON,
                            GetSelectedRowID().ToString(),
                            HttpUtility.JavaScriptStringEncode(locationName),
                            HttpUtility.JavaScriptStringEncode(locationDesc),
                            HttpUtility.JavaScriptStringEncode(data));

            string name = "'{0}'";
            name = string.Format(name, HttpUtility.JavaScriptStringEncode(locationName));

            var str = "var jsonSelectedLocationInfo = { " + strJSON + " }; var selectedRowName = " + name + ";";

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), str, true);

            _logger.Exit("GridViewControl_SelectedIndexChanged");
        }
        protected IEnumerable<object> GetListDataSource()
        {
            return LoadTestObject.LocationManager.GetVirtualLocations();
        }

        protected void chkEnableNetVirt_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables the mode choice together with the checkbox that raised the
            // event.
            bool enabled = ((CheckBox)sender).Checked;
            radioListStates.Enabled = enabled;
        }
        protected void hidModifiedConfigXML_ValueChanged(object sender, EventArgs e)
        {
            _logger.Entry("hidModifiedConfigXML_ValueChanged");
            string valueFromClient = ((HiddenField)sender).Value;
            _logger.Debug(
                String.Format("Encrypted modified configuration after configuration dialog closed: {0}",
                valueFromClient));

            // The decrypted text replaces ConfigXml in the location manager. It is written to
            // storage only when btnOk_OnClick calls StoreNetworkVirtualizationData.
            string decryptedSettings = ShunraCryptString("Decrypt", valueFromClient);

            _logger.Debug(
                String.Format("Decrypted modified configuration after configuration dialog closed: {0}",
                decryptedSettings));

            LoadTestObject.LocationManager.ConfigXml = decryptedSettings;
            _logger.Exit("hidModifiedConfigXML_ValueChanged");
        }

        protected void hidModifiedLocationXML_ValueChanged(object sender, EventArgs e)
        {
            _logger.Entry("hidModifiedLocationXML_ValueChanged");
            string valueFromClient = ((HiddenField)sender).Value;
            _logger.Debug(
                String.Format("Encrypted modified location after location dialog closed: {0}",
                valueFromClient));

            string decryptedSettings = ShunraCryptString("Decrypt", ((HiddenField)sender).Value);

            _logger.Debug(
                String.Format("Decrypted modified location after location dialog closed: {0}",
                decryptedSettings));

            // The branch follows the mode set when the edit began. For any other mode no location
            // changes, and the grid is only rebound.
            switch (hidLocationMode.Value)
            {
                case LOCATION_MODE_NEW:
                    {
                        if (string.IsNullOrWhiteSpace(HidNewLocationId.Value))
                        {
                            break;
                        }
                        int id = int.Parse(HidNewLocationId.Value);
                        // Keeps the name and description that GridViewControl_Command gave the
                        // placeholder and replaces only its XML.
                        string locationName = LoadTestObject.LocationManager.GetVirtualLocation(id).Name;
                        string locationDescription = LoadTestObject.LocationManager.GetVirtualLocation(id).Description;
                        VirtualLocation location = new VirtualLocation(id, locationName, locationDescription, decryptedSettings);
                        LoadTestObject.LocationManager.UpdateVirtualLocation(location);
                        // Setting "-1" marks the new location as finished, so a later Cancel in
                        // GridViewControl_ItemCommand will not delete it.
                        HidNewLocationId.Value = "-1";
                        SetInfoMessage(Translate("LocationCreated"));
                        break;
                    }
                case LOCATION_MODE_UPDATE:
                    {
                        // In UPDATE mode the id, name and description come from the grid's current
                        // selection.
                        VirtualLocation location = new VirtualLocation(GetSelectedRowID(),
                            GetSelectedRowName(),
                            GetSelectedRowDescription(), decryptedSettings);
                        LoadTestObject.LocationManager.UpdateVirtualLocation(location);
                        SetInfoMessage(Translate("LocationUpdated"));
                        break;
                    }
            }

            GridViewControl.Rebind();
            _logger.Exit("hidModifiedLocationXML_ValueChanged");
        }

        protected void btnOk_OnClick(object sender, EventArgs e)
        {
            // hidNvState must hold text that bool.Parse accepts ("True" or "False", in any case).
            if (bool.Parse(hidNvState.Value))
            {
                NetworkVirtualizationState nvState = NetworkVirtualizationState.None;
                // The parse ignores case. If parsing fails, TryParse sets nvState to the enum's
                // zero value.
                Enum.TryParse<NetworkVirtualizationState>(radioListStates.SelectedValue, true, out nvState);

                LoadTestObject.LocationManager.NetworkVirtualizationState = nvState;
            }
            else
            {
                LoadTestObject.LocationManager.NetworkVirtualizationState = NetworkVirtualizationState.None;
            }

            //update the column visibility regarding whether NV is on or off - directly in presentation (no server calls are made)
            Presenter.GetGroupsPresenter().ChangeLocationColumnVisibility((uint)LoadTestObject.LocationManager.NetworkVirtualizationState != 0);

            // Stores the state, configuration and locations before the client script
            // saveAndCloseLocations runs.
            LoadTestObject.LocationManager.StoreNetworkVirtualizationData();

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
                "saveAndCloseLocations();", true);
        }

        protected void btnRefresh_OnClick(object sender, EventArgs e)
        {
            int numOfImportedLocations;
                // Client script writes the import count into this field. If the field is empty or
                // not a number, the click does nothing.
                if (int.TryParse(hidNumOfImportedLocations.Value, out numOfImportedLocations))
                {
                    SetInfoMessage(string.Format(Translate("LocationImported"), numOfImportedLocations));
            
                    // Clearing the count keeps a later refresh from repeating the import message.
                    hidNumOfImportedLocations.Value = "";

                    GridViewControl.Rebind();
                }
        }
        #endregion Controls - event handlers

        #region Controls

        /// <summary>
        /// The toolbar properties below address items by index: Add 0, Edit 1, Import 2, Duplicate
        /// 3, Rename 4, Delete 5. The toolbar markup must keep that order.
        /// </summary>
        private RadToolBarButton AddToolBarButton
        {
            get { return (RadToolBarButton)toolbar.Items[0]; }
        }

        private RadToolBarButton RenameToolBarButton
        {
            get { return (RadToolBarButton)toolbar.Items[4]; }
        }

        private RadToolBarButton EditToolBarButton
        {
            get { return (RadToolBarButton)toolbar.Items[1]; }
        }

        private RadToolBarButton DuplicateToolBarButton
        {
            get { return (RadToolBarButton)toolbar.Items[3]; }
        }

        private RadToolBarButton DeleteToolBarButton
        {
            get { return (RadToolBarButton)toolbar.Items[5]; }
        }
        private RadToolBarButton ImportToolBarButton
        {
            get { return (RadToolBarButton)toolbar.Items[2]; }
        }

        /// <summary>
        /// Manages the toolbar buttons state (activate/deactivate)
        /// </summary>
        protected void UpdateToolbarState()
        {
            //by default only add and import are available (unless read only)
            AddToolBarButton.Enabled = !LoadTestObject.IsReadOnly;
            // Without a selection only Add and Import can be enabled, and neither is enabled for a
            // read-only test.
            ImportToolBarButton.Enabled = !LoadTestObject.IsReadOnly;
            RenameToolBarButton.Enabled = false;
            EditToolBarButton.Enabled = false;
            DuplicateToolBarButton.Enabled = false;
            DeleteToolBarButton.Enabled = false;


            // Any selection enables Duplicate and Delete. Exactly one selected row also enables
            // Rename and Edit, and Edit is enabled for that row even when the test is read-only.
            if (GridViewControl.SelectedItems.Count > 0)
            {
                DuplicateToolBarButton.Enabled = !LoadTestObject.IsReadOnly;
                DeleteToolBarButton.Enabled = !LoadTestObject.IsReadOnly;
                if (GridViewControl.SelectedItems.Count == 1)
                {
                    RenameToolBarButton.Enabled = !LoadTestObject.IsReadOnly;
                    EditToolBarButton.Enabled = true;
                }
            }
        }

        protected RadGrid GridViewControl
        {
            // Alias for gridLocations, used by all grid code in this page.
            get { return gridLocations; }
        }

        protected string GetSelectedRowName()
        {
            // Returns "" when no row is selected. Otherwise it returns the name cell of the first
            // selected item.
            string rowSelectedName = "";
            if (GridViewControl.SelectedItems.Count > 0)
            {
                rowSelectedName = ((TableRow)GridViewControl.SelectedItems[0]).Cells[NAME_CELL_INDEX].Text;
            }
            return rowSelectedName;
        }

        protected IList<string> GetSelectedRowsNames()
        {
            // Collects the name cell of every selected row. The list is empty when nothing is
            // selected.
            IList<string> ret = new List<string>();
            if (GridViewControl.SelectedItems.Count > 0)
            {
                foreach (GridItem item in GridViewControl.SelectedItems)
                {
                    ret.Add(((TableRow)item).Cells[NAME_CELL_INDEX].Text);
                }
            }

            return ret;
        }

        protected string GetSelectedRowDescription()
        {
            string rowSelectedDescription = "";
            if (GridViewControl.SelectedItems.Count > 0)
            {
                rowSelectedDescription = ((TableRow)GridViewControl.SelectedItems[0]).Cells[DESCRIPTION_CELL_INDEX].Text;
                // An empty cell renders as "&nbsp;", so that text is treated as an empty
                // description.
                rowSelectedDescription = rowSelectedDescription.Equals("&nbsp;") ? "" : rowSelectedDescription;
            }

            return rowSelectedDescription;
        }

        protected int GetSelectedRowID()
        {
            // Returns -1 when nothing is selected. If the ID key of the first selected item does
            // not parse, int.TryParse sets the result to 0.
            int selectedId = -1;
            if (GridViewControl.SelectedItems.Count > 0)
            {
                int.TryParse((GridViewControl.SelectedItems[0] as GridDataItem).GetDataKeyValue("ID").ToString(), out selectedId);
            }
            return selectedId;
        }

        protected List<int> GetSelectedRowIDs()
        {
            // Collects the ID data key of every selected item.
            var ret = new List<int>();
            int lid = -1;

            if (GridViewControl.SelectedItems.Count > 0)
            {
                foreach (var item in GridViewControl.SelectedItems)
                {
                    int.TryParse(((GridDataItem)item).GetDataKeyValue("ID").ToString(), out lid);
                    if (lid != -1)
                    {
                        ret.Add(lid);
                    }
                }
            }
            return ret;
        }

        protected void SetSelectedRow(string id)
        {
            // Selects the first row whose ID key, compared as text, equals id.
            foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
            {
                if (item.GetDataKeyValue("ID").ToString() == id)
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// <p>Adds a new empty location and opens its row for editing.</p>
        /// </summary>
        protected void AddVirtualLocation()
        {
            // The caption is set before the row enters edit mode, so the edit form shows the "new
            // location" header.
            GridViewControl.MasterTableView.EditFormSettings.CaptionFormatString = Translate("NewLocationHeader");
            hidLocationMode.Value = LOCATION_MODE_NEW;

            // add new location to data + render it on client
            int newId = LoadTestObject.LocationManager.GetNextLocationId();
            HidNewLocationId.Value = newId.ToString();
            VirtualLocation newLocation = new VirtualLocation(newId, "", "", "");
            LoadTestObject.LocationManager.AddNewVirtualLocation(newLocation);
            // The rebind must happen first, so the new row exists in the grid before it is
            // selected and opened for editing.
            GridViewControl.Rebind();
            foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
            {
                if (item.GetDataKeyValue("ID").ToString() == newId.ToString())
                {
                    // Resets the client's selectedRowName, because the new row has no name yet.
                    ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
                        "var selectedRowName = '';", true);
                    item.Selected = true;
                    item.Edit = true;
                }
            }
        }

        /// <summary>
        /// <p>Opens the selected row for editing.</p>
        /// </summary>
        protected void EditSelectedRow()
        {
            // Opens the row whose ID matches the first selected item and switches the mode to
            // UPDATE, so the commit is treated as a rename.
            if (GridViewControl.SelectedItems.Count > 0)
            {
                foreach (GridDataItem item in GridViewControl.MasterTableView.Items)
                {
                    if (item.GetDataKeyValue("ID").ToString() == GetSelectedRowID().ToString())
                    {
                        GridViewControl.MasterTableView.EditFormSettings.CaptionFormatString = Translate("EditLocationHeader");
                        hidLocationMode.Value = LOCATION_MODE_UPDATE;
                        item.Edit = true;
                    }
                }
            }
        }


        /// <summary>
        /// Check if name has illegal chars
        /// Allowed chars: all chars in the range of ascii 32-127 exclude ILLEGAL_CHARS
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool IsLegalChars(string name)
        {
            // Rejects any character listed in ILLEGAL_CHARS or with a code below 32 or above 127.
            // For example, "Site A" passes (space is 32), "Site-A" fails on '-', and "é" (233)
            // fails on its range. An empty name returns true.
            string checkIfLegalName = name;
            for (int i = 0; i < checkIfLegalName.Length; i++)
            {
                char c = checkIfLegalName[i];
                int c1 = (int)c;
                //illegal chars, with regard to LRWA
                string mappedXMLChars = ILLEGAL_CHARS;
                if ((mappedXMLChars.IndexOf(c) > -1) ||
                    (c1 < 32 || c1 > 127))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Display details to user after some action has been done on locations
        /// </summary>
        /// <param name="msg"></param>
        protected void SetInfoMessage(string msg)
        {
            // Wraps the message in the MSG_INFO_FORMAT table markup and schedules the client
            // function hideMessage to run after 4000 ms.
            lblMainMessage.Text = string.Format(MSG_INFO_FORMAT, msg);
            lblMainMessage.Attributes.Add("visibility", "");
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(),
                        "setTimeout(function() { hideMessage() }, 4000);", true);

        }



        /// <summary>
        /// Loads the assembly named by NetworkVirtualizationCryptAssembly, gets the named type
        /// (GetType with true throws if the type is absent), creates it with its parameterless
        /// constructor, and calls the public method named by strCryptMethod ("Encrypt" or "Decrypt"
        /// in this page). The arguments are the input text, true, and a null third slot.
        /// </summary>
        private String ShunraCryptString(String strCryptMethod, String strToCrypt)
        {
            // Binding the type
            Type thisType = Assembly.Load(LoadTestObject.LocationManager.NetworkVirtualizationCryptAssembly).GetType("ShunraAPI.ShunraVEDWebEditor.ShunraCryptXML", true);
            // Creating an instance (Activator provides out of the box functionality thus we don't have to create a custom one)
            Object ThisClass = Activator.CreateInstance(thisType);

            MethodInfo dynMethod = thisType.GetMethod(strCryptMethod);
            object[] parametersArray = new object[] { strToCrypt, true, null };

            // For out and ref parameters, reflection copies the values back into the arguments
            // array, so the result is read from slot 2 after the call.
            dynMethod.Invoke(ThisClass, parametersArray);

            // If the method left the result slot null, an empty string is returned instead.
            if (parametersArray.Count() != 3 || parametersArray[2] == null)
                return "";

            else
                return parametersArray[2].ToString();
        }

        #endregion Controls
    }
}
