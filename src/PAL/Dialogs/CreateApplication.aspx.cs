/*
 * Shows a paged grid of applications with a toolbar to create, refresh, edit and delete them, plus
 * a name and description form whose save either updates or creates an application. Page_Load gets
 * the linked-application presenter from the session on every request, styles the grid, and sets
 * toolbar images and permission state. The grid pulls its rows through NeedDataSource from
 * presenter.Get(), which runs whenever Rebind is called. The Edit command stores the selected
 * row's id in ViewState and fills the form, and btnSave_Click reads that id to choose update over
 * create. Toolbar buttons are found by their position in toolbar.Items.
 */
using System;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using TheResourcesIUse = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class CreateApplication : iPCPersistPage
    {
        /// <summary>
        /// Set in Page_Load on every request, because page fields are not kept across postbacks;
        /// every handler below depends on it being set first.
        /// </summary>
        private ILinkedApplicationPresenter presenter;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            presenter = TypedSession.iPCPresenter.GetLinkedApplicationPresenter();

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Xp);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));

            // Attached on every load because event subscriptions are not kept across postbacks;
            // each Rebind call raises this event to fetch fresh rows.
            GridViewControl.NeedDataSource += GridViewControl_NeedDataSource;
            GridViewControl.AllowPaging = true;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;
            GridViewControl.PageSize = 4;
            GridViewControl.GridLines = System.Web.UI.WebControls.GridLines.None;

            SetImage(CreateToolBar, ConstImages.CreateNew);
            // Only the create button has its permission applied here: without create-new rights it
            // is disabled and its tooltip is replaced.
            SetButtonPermission(CreateToolBar, Presenter.GetPALReportPresenter().Permissions.IsAllowCreateNew);
            SetImage(DeleteToolBar, ConstImages.Delete);
            SetImage(RefreshToolBar, ConstImages.Refresh);
            SetImage(EditToolBar, ConstImages.Edit);
            
            // Hidden on each request so a delete error from an earlier postback does not linger; a
            // failed Delete later in the same request shows it again.
            errorLabel.Visible = false;

            if (Presenter.GetPALReportPresenter().Permissions.IsAllowEdit)
            {
                // These strings name client-side functions, and they are wired only for users
                // allowed to edit.
                applicationList.ClientSettings.ClientEvents.OnRowSelecting = "RowSelected";
                applicationList.ClientSettings.ClientEvents.OnRowDeselected = "RowDeSelected";
            }

            // The stylesheet and scripts are registered, and the grid bound, only on first load;
            // on postbacks the grid binds only when a handler calls Rebind.
            if (!IsPostBack)
            {
                PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);
                
                PageHeaderManager.RegisterJavascriptInclude(this, "CreateApplication.aspx.js", ResolveUrl("~/PAL/Dialogs/CreateApplication.aspx.js"));
                PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

                GridViewControl.Rebind();
            }
        }

        private static void SetButtonPermission(RadToolBarButton button, bool isAllowEdit)
        {
            button.Enabled = isAllowEdit;
            // Keeps the existing tooltip when allowed, otherwise shows the not-authorized text.
            button.ToolTip = isAllowEdit ? button.ToolTip : TheResourcesIUse.NotAuthorizedError;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Runs after all postback event handlers, including any Rebind they made, and before
            // the base pre-render.
            GridViewControl.AddEmptyRows();
            base.OnPreRender(e);
 
        }

        protected RadGrid GridViewControl
        {
            get { return applicationList; }
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = presenter.Get();
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            //Clearing ViewState
            ViewState["id"] = null;
            // The cast expects every toolbar item to be a RadToolBarButton; a command name that
            // matches no case does nothing beyond clearing the stored id.
            String commandName = ((RadToolBarButton)e.Item).CommandName;
            switch (commandName)
            {
                case "Delete":
                    if (!Presenter.GetPALReportPresenter().Permissions.IsAllowDelete) return;
                    // Cell 2 of the selected row holds the id. With no row selected,
                    // nothing is deleted.
                    if (GridViewControl.SelectedItems.Count == 0) return;
                    // int.Parse throws if the cell text is not an integer.
                    int selectedRowId = int.Parse(GridViewControl.SelectedItems[0].Cells[2].Text);

                    // When Delete returns false the grid is not rebound and the error label is
                    // shown.
                    if (!presenter.Delete(selectedRowId))
                    {
                        errorLabel.Text = Translate("UnableToDeleteApplicationAssigned");
                        errorLabel.Visible = true;
                        return;
                    }

                    GridViewControl.Rebind();

                    break;

                case "Refresh":
                    GridViewControl.Rebind();
                    break;

                case "Edit":
                    if (!Presenter.GetPALReportPresenter().Permissions.IsAllowEdit) return;
                    // With no row selected, nothing is edited.
                    if (GridViewControl.SelectedItems.Count == 0) return;
                    // Kept in ViewState so the following save postback knows which row is being
                    // edited; any other toolbar click clears it first, which turns the next save
                    // into a create.
                    ViewState["id"] = int.Parse(GridViewControl.SelectedItems[0].Cells[2].Text); //id

                    txtName.Text = GridViewControl.SelectedItems[0].Cells[3].Text;  //name
                    // Empty grid cells render as "&nbsp;", which is stripped so a blank
                    // description stays blank in the textbox.
                    txtDesc.Text = GridViewControl.SelectedItems[0].Cells[4].Text.Replace("&nbsp;", "");  //desc

                    // Shows the form on the client by setting display to block on elements with
                    // class popupContent.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "Script", "$('.popupContent').css('display', 'block');", true);
                    break;
            };

        }

        protected void RadGrid_ItemCommand(object sender, GridCommandEventArgs e)
        {
        }


        protected void ItemSelected(object sender, EventArgs e)
        {
            CreateToolBar.Enabled = true;
        }

        private RadToolBarButton CreateToolBar
        {
            get
            {
                // Index 0 is create, 1 refresh, 2 edit and 3 delete; reordering the toolbar items
                // in markup changes which button each property returns.
                return (RadToolBarButton)toolbar.Items[0];
            }
        }

        private RadToolBarButton RefreshToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[1];
            }
        }

        private RadToolBarButton EditToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[2];
            }
        }

        private RadToolBarButton DeleteToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[3];
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // A non-null id means the last toolbar action was Edit, so this save updates;
            // otherwise it creates.
            if (ViewState["id"] != null)
            {

                int id = (int)ViewState["id"];
                // Cleared at once so a later save without a new Edit creates instead of updating
                // again.
                ViewState["id"] = null;
                // The name must not belong to another application. For example, saving id 5 under
                // its own current name passes because its own row is excluded, but a name already
                // used by id 7 fails.
                if (Presenter.GetPALReportPresenter().Permissions.IsAllowEdit
                    && !presenter.Get().Any(a => a.Id != id && a.Name == txtName.Text))
                {
                    presenter.Update(id, txtName.Text, txtDesc.Text);
                }
                else
                {
                    string errorMsg = Translate("UnableToCreateApplicationDuplicateName");
                    // A new Guid key on each call keeps this script from being skipped as a
                    // duplicate registration.
                    ScriptManager.RegisterStartupScript(this, Page.GetType(), Guid.NewGuid().ToString(), String.Format("alert('{0}');", errorMsg), true);
                }
                    
            }
            else
            {
                // A new name must match no existing application, compared with exact string
                // equality.
                if (Presenter.GetPALReportPresenter().Permissions.IsAllowCreateNew
                    && !presenter.Get().Any(a => a.Name == txtName.Text ))
                {
                    presenter.Create(txtName.Text, txtDesc.Text);
                }
                else
                {
                    string errorMsg = Translate("UnableToCreateApplicationDuplicateName");
                    ScriptManager.RegisterStartupScript(this, Page.GetType(), Guid.NewGuid().ToString(), String.Format("alert('{0}');", errorMsg), true);
                }
                
            }
            // The form is cleared and the grid rebound whether or not the save went through.
            txtName.Text = txtDesc.Text = "";
            GridViewControl.Rebind();
        }
    }
}
