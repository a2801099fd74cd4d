/*
 * Code-behind for a dialog that edits the demands (a location and a set of properties) of load
 * generator hosts held by LoadTestObject.HostManager. On the first request, Page_Load binds the
 * host list, the location combo, the property tree and the virtual location combo. It then calls
 * InitDisplayMode, which picks the layout and the first selected host. UpdateHostDemandsPane
 * copies the demands of the hosts selected in treeLoadGenerators into the combo and tree, and the
 * change handlers write edits back to each selected host's Demand through SetHostProperty and
 * RemoveHostProperty. OK commits through HostManager.ApplyChanges and closes the window; Cancel
 * discards the offline host list and clears virtual location names.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.ObjectModel;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Locations;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using Telerik.Web.UI;
using IXVEVO.PC.LTEM;
using System.Linq;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    /// <summary>
    /// This is the code behind class for the ConfigureHostDemands page.
    /// </summary>
    public partial class ConfigureHostDemands : ManageLoadTestBase
    {
        #region data members

        private static readonly ILTLogger _logger = LTLogger.GetLogger( typeof( ConfigureHostDemands ) );

        /// <summary>
        /// Resource key passed to Translate. Its translated text names the "any location" entry and
        /// is compared against in OnLocationSelected to recognise that entry.
        /// </summary>
        private const string ANY_HOST_LOCATION = "ANY_HOST_LOCATION";
        /// <summary>
        /// Resource key whose translation replaces the name of the project location called
        /// "Default".
        /// </summary>
        private const string DEFAULT_HOST_LOCATION = "DEFAULT_HOST_LOCATION";

        /// <summary>
        /// Skin name registered once, on the first request only.
        /// </summary>
        private const string AJAX_PANEL_STYLE_NAME = "Ajax";

        #endregion data members

        #region event handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ConfigureHostDemands.js", ResolveUrl("~/ManageLoadTest/ConfigureHostDemands.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadListBox ) );
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadToolBar ), Skins.Black );
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadComboBox ) );
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadTreeView ) );
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadSplitter ) );
            TelerikSkinManagerUtility.RegisterTelerikSkin( this, typeof( RadTreeView ), Skins.Office2007 );

            HelpTopic = Resources.HELP_TOPIC_CONF_HOST_DEMANDS;

            // Controls are bound only on the first request, so postbacks do not rebind them and
            // the user's current selection stays in place.
            if ( !Page.IsPostBack )
            {
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, AJAX_PANEL_STYLE_NAME);

                cmbLocation.EmptyMessage = Translate(ANY_HOST_LOCATION);
                
                // Each list item's value is a host id that later handlers parse with
                // Convert.ToInt32, so values must be integer strings.
                treeLoadGenerators.DataSource = LoadTestObject.HostManager.OfflineVirtualHosts;
                treeLoadGenerators.DataBind();
                
                List< ILocation > locations = new List< ILocation >();
                // A new location from the registry serves as the "any location" entry and is added
                // first, so it is always at index 0, ahead of the project locations.
                ILocation anyLocation = BLRegistry.Resolve< ILocation >();
                anyLocation.Name = Translate( ANY_HOST_LOCATION );
                locations.Add( anyLocation );

                // Renames the project's "Default" location in place, so the translated name stays
                // on the object held by HostManager, not only in this combo.
                foreach (ILocation location in LoadTestObject.HostManager.ProjectHostLocations)
                {
                    if (location.Name == "Default")
                    {
                        location.Name = Translate(DEFAULT_HOST_LOCATION);
                    }
                }

                locations.AddRange( LoadTestObject.HostManager.ProjectHostLocations );

                cmbLocation.DataSource = locations;
                cmbLocation.DataBind();

                // The tree lists the project's values for the properties field;
                // UpdateHostDemandsPane matches a host's demands against these node texts.
                treeHostProperties.DataSource = LoadTestObject.HostManager.ProjectHostProperties[ HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME ];
                treeHostProperties.DataBind();

                Collection< VirtualLocation > virtualLocations = LoadTestObject.LocationManager.GetVirtualLocations();
                cmbVirtualLocation.DataSource = virtualLocations;
                cmbVirtualLocation.DataBind();

                // The first virtual host's location name decides the combo's preselection and the
                // remove button. For example, a name found in the list selects it and enables the
                // button, while an empty name or one not in the list disables it. With no virtual
                // hosts, neither is touched.
                if (LoadTestObject.HostManager.VirtualHosts.Count > 0)
                {
                    var virtualLocationName = LoadTestObject.HostManager.VirtualHosts.ToList()[0].VirtualLocationName;

                    if (!string.IsNullOrEmpty(virtualLocationName))
                    {
                        if (virtualLocations.Select(a => a.Name).Contains(virtualLocationName))
                        {
                            cmbVirtualLocation.SelectedValue = virtualLocationName;
                            btnRemoveVirtualLocation.Enabled = true;
                            btnRemoveVirtualLocation.ImageUrl = "~/Images/SVG/Default/default_delete.svg";
                        }
                        else
                        {
                            btnRemoveVirtualLocation.Enabled = false;
                            btnRemoveVirtualLocation.ImageUrl = "~/Images/SVG/Disabled/disabled_delete.svg";
                        }
                    }
                    else
                    {
                        btnRemoveVirtualLocation.Enabled = false;
                        btnRemoveVirtualLocation.ImageUrl = "~/Images/SVG/Disabled/disabled_delete.svg";
                    }
                }

                // Starts as "0"; OnOKClick reads this field when closing the window.
                HidChangeWasMade.Value = "0";
                // Must follow the binding of treeLoadGenerators, because InitDisplayMode selects
                // one of its items.
                InitDisplayMode();
            }
        }

        #endregion event handlers

        #region private methods

        /// <summary>
        /// Sets the layout from the distribution mode and the optional "hostId" query value, then
        /// selects the first host to show, if there is one, and fills the demands pane for it.
        /// </summary>
        private void InitDisplayMode()
        {
            _logger.Entry("InitDisplayMode");

            // Label texts come from the host manager's display names for the two demand fields.
            lblLocation.Text = LoadTestObject.HostManager.GetHostFieldDisplayName(HostManager.HOST_LOCATION_PHYSICAL_FIELD_NAME) + ":";
            lblHostProperties.Text = LoadTestObject.HostManager.GetHostFieldDisplayName(HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME) + ":";

            string hostId = Request.QueryString["hostId"];

            lblExplanation.CssClass = "Label_Light_16_333";

            RadListBoxItem firstHost;

            // Manual distribution without a hostId shows the multi-host layout: the host pane is
            // expanded, the splitbar is shown and the property tree is narrower. With a hostId,
            // the toolbar is hidden and only that host is edited.
            if (LoadTestObject.LT.HostDistributionMode == HostDistributionModes.ManuallyFrom)
            {
                if (String.IsNullOrEmpty(hostId))
                {
                    treeHostProperties.Width = Unit.Pixel(300);
                    lgPane.Collapsed = false;
                    RadSplitbar1.Visible = true;
                    // With no offline virtual host yet there is no first host to select.
                    firstHost = treeLoadGenerators.Items.Count > 0 ? treeLoadGenerators.Items[0] : null;
                    lblExplanation.Text = Translate("MULTIPLE_HOST_HELP_MSG");
                }
                else
                {
                    lgToolbar.Visible = false;
              
                    treeHostProperties.Width = Unit.Pixel(525);
                    firstHost = treeLoadGenerators.FindItemByValue(hostId);
                    if (firstHost == null)
                    {
                        // Thrown when the hostId in the query string matches no item value in the
                        // host list.
                        throw new ArgumentException(Translate("Ex_HostIsNotPartOfHostCollection", hostId));
                    }

                    lblExplanation.Text = Translate("SINGLE_HOST_HELP_MSG");
                }
            }
            else
            {
                // In every other distribution mode, the single-host layout is used with the first
                // listed host, and the terminal services button is hidden.
                treeHostProperties.Width = Unit.Pixel(525);
           
                firstHost = treeLoadGenerators.Items.Count > 0 ? treeLoadGenerators.Items[0] : null;
                lblExplanation.Text = Translate("SINGLE_HOST_HELP_MSG");
                btnTerminalServices.Visible = false;
            }

            // The virtual location row is shown only when network virtualization is not
            // Unsupported and every host is assigned to each group.
            if (LoadTestObject.LocationManager.NetworkVirtualizationState != NetworkVirtualizationState.Unsupported
                && LoadTestObject.LT.HostDistributionMode == HostDistributionModes.AllToEachGroup)
            {
                rowVirtualLocation.Visible = true;
            }
            else
            {
                rowVirtualLocation.Visible = false;
            }

            // With no host to select, the pane is still refreshed; it then takes the multi-host
            // branch with an empty id array.
            if (firstHost != null)
            {
                firstHost.Selected = true;
                firstHost.Focus();
            }
            UpdateHostDemandsPane();

            _logger.Exit("InitDisplayMode");
        }

        /// <summary>
        /// Resets the location combo and property tree, then loads demands for the selection. One
        /// selected host is read directly from its Demand. Any other count, zero included, is read
        /// through GetHostPropertiesForMultipleHosts. Only the first location value is shown, and a
        /// property is checked only when a root node's text equals it exactly, case included.
        /// </summary>
        private void UpdateHostDemandsPane()
        {
            cmbLocation.ClearSelection();
            // Showing the empty message makes the combo read as the "any location" choice when the
            // hosts have no location demand.
            cmbLocation.Text = cmbLocation.EmptyMessage;
            treeHostProperties.UncheckAllNodes();
            treeHostProperties.UnselectAllNodes();

            if (treeLoadGenerators.SelectedItems.Count == 1)
            {
                // The item value is the host id; a non-numeric value would make Convert.ToInt32
                // throw.
                var id = Convert.ToInt32(treeLoadGenerators.SelectedItems[0].Value);

                // Update demands for one host load generator
                HostBase host = LoadTestObject.HostManager.GetHost(id);

                string[] locations = host.Demand.HostProperties[ HostManager.HOST_LOCATION_PHYSICAL_FIELD_NAME ];
                if (locations != null && locations.Length > 0)
                {
                    cmbLocation.SelectedValue = locations[0];
                }

                string[] properties = host.Demand.HostProperties[ HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME ];

                if (properties != null && properties.Length > 0)
                {
                    // Only root nodes are compared; each match is both checked and selected.
                    foreach (RadTreeNode node in treeHostProperties.Nodes)
                    {
                        foreach (string property in properties)
                        {
                            if (node.Text.Equals(property))
                            {
                                node.Checked = true;
                                node.Selected = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Update demands for multiple host load generators
                int[] hostIDs = new int[treeLoadGenerators.SelectedItems.Count];
                // Index into hostIDs, filled in selection order.
                int i = 0;
                foreach (RadListBoxItem item in treeLoadGenerators.SelectedItems)
                {
                    hostIDs[i++] = Convert.ToInt32(item.Value);
                }

                HostProperties hostProps = LoadTestObject.HostManager.GetHostPropertiesForMultipleHosts(hostIDs);

                string[] locations = hostProps[HostManager.HOST_LOCATION_PHYSICAL_FIELD_NAME];

                if (locations != null && locations.Length > 0)
                {
                    cmbLocation.SelectedValue = locations[0];
                }

                string[] properties = hostProps[HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME];
                if (properties != null && properties.Length > 0)
                {
                    foreach (RadTreeNode node in treeHostProperties.Nodes)
                    {
                        foreach (string property in properties)
                        {
                            if (node.Text.Equals(property))
                            {
                                node.Checked = true;
                                node.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion private methods

        #region 

        /// <summary>
        /// Each change of selection in the host list reloads the demands pane for the new
        /// selection.
        /// </summary>
        protected void OnItemSelected(object sender, EventArgs e)
        {
            UpdateHostDemandsPane();
        }

        protected void OnToolbarButtonClick( object sender, RadToolBarEventArgs e )
        {
            try
            {
                _logger.Entry("OnToolbarButtonClick");

                _logger.Exit("OnToolbarButtonClick");
            }
            catch(Exception ex)
            {
                _logger.Error("Fail to execute button click", ex);
            }
        }

        /// <summary>
        /// Text that is not a whole number, an empty box included, gives 0, so no hosts are added.
        /// </summary>
        protected void OnAddHostsClick(object sender, EventArgs e)
        {
            int num;
            Int32.TryParse(txtAddHosts.Text, out num);
            AddHostsAction(num);
        }

        /// <summary>
        /// Checking a node adds its text to the properties field of every selected host, and
        /// unchecking removes that one value. The node's selection is then made to follow its check
        /// state.
        /// </summary>
        protected void OnHostPropertySelected( object sender, RadTreeNodeEventArgs e )
        {
            if ( e.Node.Checked )
            {
                SetHostProperty( HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME, e.Node.Text );
            }
            else
            {
                RemoveHostProperty( HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME, e.Node.Text );
            }
            e.Node.Selected = e.Node.Checked;
        }

        /// <summary>
        /// Each property node's tooltip repeats its text.
        /// </summary>
        protected void OnHostPropertyDataBound( object sender, EventArgs e )
        {
            foreach( RadTreeNode node in ( ( RadTreeView ) sender ).Nodes )
            {
                node.ToolTip = node.Text;
            }
        }

        /// <summary>
        /// The old location is always removed from every selected host first, so there is at most
        /// one from this combo. A new one is set only when the choice has a value and is not the
        /// "any location" entry. For example, picking "any" leaves the hosts with no location
        /// demand.
        /// </summary>
        protected void OnLocationSelected( object sender, RadComboBoxSelectedIndexChangedEventArgs e )
        {
            RemoveHostProperty(HostManager.HOST_LOCATION_PHYSICAL_FIELD_NAME);
            
            if (!string.IsNullOrEmpty(e.Value) && !e.Text.Equals(Translate(ANY_HOST_LOCATION)))
            {
                SetHostProperty(HostManager.HOST_LOCATION_PHYSICAL_FIELD_NAME, e.Value);
            }
        }

        /// <summary>
        /// Applies the chosen name to every virtual host, not only the selected ones, then stores
        /// the data and enables the remove button. An empty value changes nothing.
        /// </summary>
        protected void OnVirtualLocationSelected(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Value))
            {
                foreach (VirtualHost virtualHost in LoadTestObject.HostManager.VirtualHosts)
                {
                    virtualHost.VirtualLocationName = e.Value;
                }

                LoadTestObject.LocationManager.StoreNetworkVirtualizationData();
                btnRemoveVirtualLocation.Enabled = true;
                btnRemoveVirtualLocation.ImageUrl = "~/Images/SVG/Default/default_delete.svg";
            }
        }

        /// <summary>
        /// Clears the name on all virtual hosts and in the combo, then disables the remove button.
        /// </summary>
        protected void OnVirtualLocationRemoved(object sender, ImageClickEventArgs e)
        {
            ClearVirtualLocationSelection();
            cmbVirtualLocation.ClearSelection();
            btnRemoveVirtualLocation.Enabled = false;
            btnRemoveVirtualLocation.ImageUrl = "~/Images/SVG/Disabled/disabled_delete.svg";
        }

        /// <summary>
        /// Sets every virtual host's location name to an empty string and stores the result through
        /// the location manager.
        /// </summary>
        private void ClearVirtualLocationSelection()
        {
            foreach (VirtualHost virtualHost in LoadTestObject.HostManager.VirtualHosts)
            {
                virtualHost.VirtualLocationName = "";
            }

            LoadTestObject.LocationManager.StoreNetworkVirtualizationData();
        }

        /// <summary>
        /// Drops the offline host list and clears every virtual host's location name before telling
        /// client script to close the dialog. A new GUID key keeps each registered script block
        /// distinct.
        /// </summary>
        protected void OnCancelClick(object sender, EventArgs e)
        {
            LoadTestObject.HostManager.OfflineVirtualHosts = null;
            ClearVirtualLocationSelection();
            ScriptManager.RegisterClientScriptBlock(this, GetType(), System.Guid.NewGuid().ToString(), "closeHostDemands();", true);
        }

        /// <summary>
        /// Changes are committed through ApplyChanges before the close script is registered.
        /// </summary>
        protected void OnOKClick( object sender, EventArgs e )
        {
            LoadTestObject.HostManager.ApplyChanges();
            // The hidden field's value, "0" unless client script changes it, is passed to the
            // caller as a number when the window closes; text that is not a whole number gives 0.
            int changeWasMade;
            Int32.TryParse(HidChangeWasMade.Value, out changeWasMade);
            string applyOkScript = string.Format("GetRadWindow().Close({0});", changeWasMade);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), System.Guid.NewGuid().ToString(), applyOkScript, true);
        }

        /// <summary>
        /// Adds the given number of virtual hosts and rebinds the list to the offline host
        /// collection. The selection is read before rebinding and restored afterwards by matching
        /// item values, so hosts that are still listed stay selected. The demands pane is not
        /// refreshed here.
        /// </summary>
        private void AddHostsAction(int number)
        {
            var selectedHosts = treeLoadGenerators.SelectedItems;
            LoadTestObject.HostManager.AddVirtualHosts(number);
            treeLoadGenerators.DataSource = LoadTestObject.HostManager.OfflineVirtualHosts;
            treeLoadGenerators.DataBind();
    
            foreach (var item in selectedHosts)
            {
                var found = treeLoadGenerators.FindItemByValue(item.Value);
                if (found != null)
                {
                    found.Selected = true;
                    found.Focus();
                }
            }
        }

        /// <summary>
        /// Removes one value of the named field from each selected host's demand; other values of
        /// that field stay.
        /// </summary>
        private void RemoveHostProperty( string propertyName, string propertyValue )
        {
            foreach( RadListBoxItem item in treeLoadGenerators.SelectedItems)
            {
                var host = LoadTestObject.HostManager.GetHost( Convert.ToInt32( item.Value ));
                HostDemand demand = host.Demand;
                demand.HostProperties.Remove( propertyName, propertyValue );
            }
        }

        /// <summary>
        /// Removes the whole named field from each selected host's demand, whatever values it held.
        /// </summary>
        private void RemoveHostProperty( string propertyName )
        {
            foreach (RadListBoxItem item in treeLoadGenerators.SelectedItems)
            {   
                HostBase host = LoadTestObject.HostManager.GetHost(Convert.ToInt32(item.Value));
                HostDemand demand = host.Demand;
                demand.HostProperties.Remove(propertyName);
            }
        }

        /// <summary>
        /// Adds the value under the named field to the demand of each selected host.
        /// </summary>
        private void SetHostProperty(string propertyName, string propertyValue)
        {
            foreach (RadListBoxItem item in treeLoadGenerators.SelectedItems)
            {           
                HostBase host = LoadTestObject.HostManager.GetHost(Convert.ToInt32(item.Value));
                HostDemand demand = host.Demand;
                demand.HostProperties.Add(propertyName, propertyValue);
            }
        }
        #endregion
    }
}
