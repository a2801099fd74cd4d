/*
 * Shows the virtualization servers in a grid where each row's user and password can be edited. The
 * grid loads its rows from the presenter, masks each stored password when a row binds, and saves
 * edited credentials per server URL through the presenter. Selecting a row puts it in edit mode
 * after saving any rows already being edited, and Update saves the configuration and closes the
 * window. When the presenter reports a configuration change, the grid reloads.
 */
using System;
using System.Collections;
using System.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.LoadTest.SEV;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.SEV.BL.EmulationServer;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.SEV
{
    /// <summary>
    /// Description: configure servers to control aspects about virtualization servers
    /// </summary>
    public partial class ConfigureVirtualizationServersDialog : ServicesSimulationPageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ConfigureVirtualizationServersDialog));
        private const string AJAX_PANEL_STYLE_NAME = "Ajax";//the ajax panel style in the RadWindows.css
        #region Events

        /// <summary>
        /// Alias for the grid, used when wiring its row-bound handler.
        /// </summary>
        protected RadGrid GridViewControl
        {
            get { return VirtualizationServersRadGrid; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _logger.Entry("Page_Load");
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ConfigureVirtualizationServersDialog.aspx.js", ResolveUrl("~/SEV/ConfigureVirtualizationServersDialog.aspx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, AJAX_PANEL_STYLE_NAME);

            // Both handlers are attached on every load, because event subscriptions do not carry
            // over between requests.
            ServicesSimulationPresenter.OnEmulationConfigurationDataChanged += Presenter_OnEmulationConfigurationDataChanged;
            GridViewControl.ItemDataBound += GridViewControl_ItemDataBound;
            _logger.Exit("Page_Load");
        }

        void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            _logger.Entry("GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)");
            if (e.Item is GridDataItem)
            {
                // The third cell is read as the server URI used for the presenter lookup.
                string vsUri = e.Item.Cells[2].Text;
                System.Web.UI.WebControls.Label lblPassword = e.Item.FindControl("PasswordLabel") as System.Web.UI.WebControls.Label;
                EmulationServer emulationServer = ServicesSimulationPresenter.GetEmulationServer(vsUri);

                // With no matching server or no stored password, the label keeps its markup text.
                if ((emulationServer != null) && (emulationServer.Password != null))
                {
                    // Shows one asterisk per character, so a password "abc" becomes "***": its
                    // length is shown but not its text.
                    lblPassword.Text = "".PadLeft(emulationServer.Password.Length, '*');
                }
            }
            _logger.Exit("GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)");
        }

        protected void OnVirtualizationServersRadGridNeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            _logger.Entry("OnVirtualizationServersRadGridNeedDataSource");
            RadGrid grid = (RadGrid)sender;
            // The grid calls this whenever it needs rows, so each rebind fetches a fresh list from
            // the presenter.
            grid.DataSource = ServicesSimulationPresenter.GetVirtualizationServers();
            _logger.Exit("OnVirtualizationServersRadGridNeedDataSource");
        }

        protected void OnVirtualizationServersRadGridUpdateCommand(object sender, GridCommandEventArgs e)
        {
            // Credentials are saved only for an Update on a data row; the configuration save and
            // window close below happen for any command routed here.
            if ((e.CommandName == "Update") && (e.Item is GridDataItem))
            {
                GridEditableItem editedItem = (GridEditableItem)e.Item;
                updateUserCredentials(editedItem);
            }
            ServicesSimulationPresenter.UpdateEmulationConfiguration();

            // close the customize dialog, refresh page to reflect changes
            string script = string.Format("closeRadWindow();");

            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), script, true);
        }
        // when select field, resize to editable window
        protected void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            GridDataItem selectedGridItem = VirtualizationServersRadGrid.SelectedItems[0] as GridDataItem;
            // A row already in edit mode is left alone, which keeps its unsaved text.
            if (selectedGridItem.Edit) // already in edit mode, escape
            {
                return;
            }
            //If there's an Edit opened item and a new item is selected for edit, we're updating the hidden field in-case
            //the user will switch between items without update/cancel each item one at a time,
            // causing all the edits our lost.
            foreach (GridEditableItem item in VirtualizationServersRadGrid.EditItems)
            {
                updateUserCredentials(item);
            }
            // The newly selected row is opened only after the saves above; Rebind redraws the grid
            // so the row appears with its edit boxes.
            selectedGridItem.Edit = true;
            // update grid to display in edit mode
            VirtualizationServersRadGrid.Rebind();
        }

        private void updateUserCredentials(GridEditableItem item)
        {
            
            // The row's UriAddress data key identifies which server the credentials belong to.
            string url= item.GetDataKeyValue("UriAddress").ToString();

            RadTextBox model =
                (RadTextBox)item.FindControl("PasswordTextBox");
             
            string password= string.Empty;
            // A missing text box yields an empty string, so the presenter still gets both the
            // "User" and "Password" keys.
            if (model != null)
            {
                password=model.Text;
            }

            string user = string.Empty;
            model = (RadTextBox)item.FindControl("UserTextBox");
            if (model != null)
            {
                user = model.Text;
            }

            Hashtable credentials = new Hashtable
            {
                { "User", user },
                { "Password", password }
            };
            ServicesSimulationPresenter.UpdateVirtualServersAtServices(url, credentials);

        }

        #endregion

        #region Methods

        protected void Presenter_OnEmulationConfigurationDataChanged(object sender, EventArgs e)
        {
            _logger.Entry("Presenter_OnEmulationConfigurationDataChanged");

            // Sets the data source directly; Rebind then redraws the grid with the presenter's
            // current list.
            VirtualizationServersRadGrid.DataSource = ServicesSimulationPresenter.GetVirtualizationServers();
            VirtualizationServersRadGrid.Rebind();
           
            _logger.Exit("Presenter_OnEmulationConfigurationDataChanged");
        }

        #endregion

        protected void OnVirtualizationServersRadGridPreRender(object sender, EventArgs e)
        {
        }
    }
}
