/*
 * Hosts the PAL data set tree together with a toolbar for upload, download, new folder, rename,
 * delete, cut and paste. On load it restores the tree's expansion to the folder stored in a hidden
 * field, then stores the current selection there for the next postback. Toolbar clicks for delete
 * and rename go straight to the tree. In pre-render every button is enabled or disabled from the
 * presenter's selection and permissions, so the state shown includes whatever this request's
 * events changed.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class PALDataSets : iPCViewHostedControl
    {
        protected RadToolBar toolbar;
        protected System.Web.UI.WebControls.HiddenField hidParentFolderId;
        protected PALDataSetsTree PALDataSetsTree;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Exposes the toolbar's client id to script as a global variable. Because a new Guid
            // is used as the key each time, the block is registered again on every load.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(),
                "var palDataSetsToolBarClientId = '" + toolbar.ClientID + "';", true);
            int selectedDataSetId = Presenter.SelectedDataSetId;
            
            // The field is empty on first load and "-1" when nothing was selected; in both cases
            // no folder path is expanded.
            if (!string.IsNullOrEmpty(hidParentFolderId.Value) && hidParentFolderId.Value != "-1")
            {
                this.PALDataSetsTree.ExpandFoldersPathToTreeItem(hidParentFolderId.Value);
                this.PALDataSetsTree.AddFolderToExpandedList(hidParentFolderId.Value);
                // Writes back the id read before the tree calls, so the selection on entry
                // survives whatever those calls do to the presenter.
                Presenter.SelectedDataSetId = selectedDataSetId;
            }

            // Example: with data set 42 selected, the field holds "42" and the next load expands
            // the path to it.
            hidParentFolderId.Value = selectedDataSetId.ToString();
            this.PALDataSetsTree.ShowAsTreeView = this.ShowAsTreeView;
        }

        public bool SetIsIndexChangeFromService
        {
            set
            {
                this.PALDataSetsTree.IsSelectedIndexChangeFromService = value;
            }
        }

        public void SetTabIsSelected(int index)
        {
            this.PALDataSetsTree.SetTabIsSelected(index);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdateToolBarState();
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            var button = (e.Item as Telerik.Web.UI.RadToolBarButton).CommandName;
            switch (button)
            {
                case "Delete":
                    PALDataSetsTree.DeleteTreeItem();
                    break;
                case "Rename":
                    // Puts the first selected grid row into edit mode.
                    PALDataSetsTree.GridViewControl.SelectedItems[0].Edit = true;
                    break;
            }

        }

        private IPALDataSetPresenter Presenter
        {
            get { return IPC.Presenter.GetPALDataSetPresenter(); }
        }

        /// <summary>
        /// These accessors map fixed toolbar positions: upload 0, new folder 1, edit 2, download 3,
        /// delete 4, cut 5, paste 6. Reordering the toolbar's items changes which button each
        /// accessor returns.
        /// </summary>
        RadToolBarButton UploadPALDataSetToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[0]; }
        }

        RadToolBarButton DownloadPALDataSetToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[3]; }
        }
       
        RadToolBarButton AddNewFolderToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[1]; }
        }

        RadToolBarButton EditPALDataSetToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[2]; }
        }

        RadToolBarButton DeletePALDataSetToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[4]; }
        }

        RadToolBarButton CutPALDataSetToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[5]; }
        }

        RadToolBarButton PastePALDataSetToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[6]; }
        }

        private void UpdateToolBarState()
        {
            // Example: id -1 disables every button and skips GetDataSet. Id 1000 turns off edit,
            // delete, cut and paste, while upload, new folder and download still follow the
            // selection.
            bool palDataSetSelected = (Presenter.SelectedDataSetId > -1);
            bool disableToolActions = (Presenter.SelectedDataSetId == 1000);
            bool isNodeItem = false;
            if (palDataSetSelected)
            {
                // Only node data sets enable download. This lookup runs only when something is
                // selected.
                isNodeItem = Presenter.GetDataSet(Presenter.SelectedDataSetId).IsNode;
            }

            // Upload and download carry the selected id as their command argument.
            UploadPALDataSetToolBar.CommandArgument = Presenter.SelectedDataSetId.ToString();
            DownloadPALDataSetToolBar.CommandArgument = Presenter.SelectedDataSetId.ToString();
            SetToolBarButtonState(UploadPALDataSetToolBar, palDataSetSelected, Presenter.Permissions.IsAllowCreateNew, ConstImages.Upload);
            SetToolBarButtonState(DownloadPALDataSetToolBar, palDataSetSelected && isNodeItem, Presenter.Permissions.IsAllowEdit, ConstImages.Download);
            SetToolBarButtonState(AddNewFolderToolBar, palDataSetSelected, Presenter.Permissions.IsAllowCreateNew, ConstImages.FolderClose);
            SetToolBarButtonState(EditPALDataSetToolBar, palDataSetSelected && !disableToolActions, Presenter.Permissions.IsAllowEdit, ConstImages.EditName);            
            SetToolBarButtonState(DeletePALDataSetToolBar, palDataSetSelected && !disableToolActions, Presenter.Permissions.IsAllowDelete, ConstImages.Delete);
            SetToolBarButtonState(CutPALDataSetToolBar, palDataSetSelected && !disableToolActions, Presenter.Permissions.IsAllowDelete, ConstImages.Cut);
            SetToolBarButtonState(PastePALDataSetToolBar, palDataSetSelected && !disableToolActions, Presenter.Permissions.IsAllowDelete, ConstImages.PASTE);
            
            // The raw permission flags are rendered as attributes on the toolbar element, so the
            // markup carries them.
            this.toolbar.Attributes.Add("IsAllowCreateNew", Presenter.Permissions.IsAllowCreateNew.ToString());
            this.toolbar.Attributes.Add("IsAllowDelete", Presenter.Permissions.IsAllowDelete.ToString());
            this.toolbar.Attributes.Add("IsAllowEdit", Presenter.Permissions.IsAllowEdit.ToString());

            this.UploadPALDataSetToolBar.Text = Translate("RadToolBarButtonResource1Text");

            // In tree view only upload gets its text; the other labels are set only in grid view.
            if (!this.ShowAsTreeView)
            {
                this.DownloadPALDataSetToolBar.Text = Translate("RadToolBarButtonResource2Text");
                
                this.AddNewFolderToolBar.Text = Translate("RadToolBarButtonResource6Text");
                this.EditPALDataSetToolBar.Text = Translate("RadToolBarButtonResource3Text");
                this.DeletePALDataSetToolBar.Text = Translate("RadToolBarButtonResource4Text");
            }

        }
        protected override RadGrid GridViewControl
        {
            get
            {
                return this.PALDataSetsTree.GridViewControl;
            }
        }

    }
}
