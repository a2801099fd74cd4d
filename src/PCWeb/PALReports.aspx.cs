/*
 * Code-behind for a PAL reports view: a child tree/grid control and a seven-button toolbar.
 * Page_Load publishes the toolbar and grid client IDs as JavaScript globals and passes the
 * tree-view mode to the child control. OnPreRender runs after postback events such as the
 * toolbar's Delete handler. It asks the client to open the presenter's selected report in an
 * iframe, hooks grid row selection and rebuilds the toolbar state from the selection and the
 * permissions. The presenter is fetched from the hosting page on every access, so all members read
 * the same shared selection.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Common;
using hp.pc.trending.Business;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class PALReports : Presentation.iPCViewHostedControl
    {
        /// <summary>
        /// Starts true and is changed only by SetTabIsSelected; when false, SetPALDataFromPresenter
        /// emits no script.
        /// </summary>
        private bool isSelected = true;
        /// <summary>
        /// Grid column whose cell text holds the report id, read by PALReportID.
        /// </summary>
        private const int ID_CELL_INDEX = 3;

        protected RadToolBar toolbar;
        protected Button btnReload;
        protected PALReportsTree PALReportsTree;

        public void SetTabIsSelected(int index)
        {
            // Only tab index 0 counts as selected: index 0 gives true, index 1 gives false.
            isSelected = index == 0;
        }

        public bool SetIsIndexChangeFromService
        {
            // Write-only pass-through to the child tree control.
            set { PALReportsTree.IsSelectedIndexChangeFromService = value; }
        }

        // Set the selected ReportID in the frame for the report case
        private void SetPALDataFromPresenter()
        {
        //set data for pal from another page
            int x = Presenter.SelectedReportId;
            // An id of 0 or below means no report is chosen, so nothing is sent to the client.
            if (x > 0 && isSelected)
            {
                bool node = Presenter.SelectedReport != null ? Presenter.SelectedReport.IsNode : false ;
                // The bool is lowercased so it forms a JavaScript literal, e.g. id 12 on a folder
                // gives "ShowReportInIframe( 12 , true);".
                string cmd = string.Format("ShowReportInIframe( {0} , {1});", x.ToString(), node.ToString().ToLower());
                // A new GUID key keeps each registration from being merged with an earlier block
                // of the same type.
                ScriptManager.RegisterClientScriptBlock(this.Page, base.GetType(), Guid.NewGuid().ToString(), cmd.ToString(), true);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Exposes the generated client IDs so client script can find the toolbar and grid.
            string clientIds = string.Format("var palReportsToolBarClientId='{0}';var palReportsGridClientId='{1}';", toolbar.ClientID, GridViewControl.ClientID);

            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(object), Guid.NewGuid().ToString(), clientIds, true);

            PALReportsTree.ShowAsTreeView = this.ShowAsTreeView;
            if (this.ShowAsTreeView)
            {
                // The first-load iframe action is queued only in tree-view mode.
                IPC.AddJavaScriptCode("SetPageLoadActions('PALIframeFirstLoad()');");
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            
            // UpdateToolBarState runs last so the buttons reflect any change made by postback
            // handlers such as Delete.
            SetPALDataFromPresenter();
            GridViewControl.ClientSettings.ClientEvents.OnRowSelecting = "PALReportTree_RowSelecting";
            UpdateToolBarState();
        }

        protected override RadGrid GridViewControl
        {
            get { return PALReportsTree.GridViewControl; }
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            RadToolBarButton btn = e.Item as RadToolBarButton;
            string cmd = btn.CommandName;

            if (cmd == "Delete")
            {
                //delete single result
                string oldName = string.Format("{0}({1})", Presenter.SelectedReport.Name, ((IResource)Presenter.SelectedReport).Id);
                // The tab title is captured before deleting, e.g. a report named Daily with id 7
                // gives "Daily(7)", the tab the client then removes.
                Presenter.DeleteSelectedPALReport();

                // JavaScriptStringEncode escapes quotes in the name so it fits the single-quoted
                // JavaScript argument.
                string closeTabCmd = string.Format("GetMainWindow().removeTabByName('{0}', '{1}')", HttpUtility.JavaScriptStringEncode(oldName), "pal_report");
                ScriptManager.RegisterStartupScript(this.Page, base.GetType(), Guid.NewGuid().ToString(), closeTabCmd, true);

                // Reloads the tree so the deleted report disappears from the grid.
                PALReportsTree.RefreshPALReportsTree();
            }
        }

        protected void btnReload_Click(object sender, EventArgs e)
        {
            Presenter.Refresh();
        }

        private IPALReportPresenter Presenter
        {
            // Casts the hosting page to iPCPersistPage on every read; a host of another type makes
            // the cast throw.
            get { return ((iPCPersistPage)IPC).Presenter.GetPALReportPresenter(); }
        }

        private RadToolBarButton CreateNewPALReportToolBar
        {
            get
            {
                // Buttons are found by position 0 to 6, so reordering the toolbar markup changes
                // which button each property returns.
                return (RadToolBarButton)toolbar.Items[0];
            }
        }

        private RadToolBarButton CreateNewFolderToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[1];
            }
        }

        private RadToolBarButton DuplicatePALReportToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[2];
            }
        }

        private RadToolBarButton EditPALReportToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[3];
            }
        }

        private RadToolBarButton DeletePALReportToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[4];
            }
        }

        private RadToolBarButton CutPALReportToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[5];
            }
        }

        private RadToolBarButton PastePALReportToolBar
        {
            get
            {
                return (RadToolBarButton)toolbar.Items[6];
            }
        }

        /// <summary>
        /// Get selected ReportID
        /// </summary>
        protected int PALReportID
        {
            get
            {
                if (PALReportsTree.GridViewControl.SelectedItems.Count > 0)
                {
                    // Parses the id from the first selected row's cell; returns -1 when no row is
                    // selected.
                    return Convert.ToInt32(PALReportsTree.GridViewControl.SelectedItems[0].Cells[ID_CELL_INDEX].Text);
                }
                return -1;
            }
        }


        private void UpdateToolBarState()
        {
            // Selection comes from the presenter, but the id compared with 1000 comes from the
            // grid's selected row.
            bool isItemSelected = Presenter.SelectedReportId > -1;
            bool isDefaultPALReport = PALReportID == 1000;
            bool isFolder = Presenter.SelectedReport != null ? Presenter.SelectedReport.IsNode : false ;

            int parentId = Presenter.SelectedReport != null ? Presenter.SelectedReport.ParentID : -1;

            // Passes "id|parent" to the client, e.g. report 12 under folder 3 gives "12|3"; parent
            // is -1 when there is no report object.
            DuplicatePALReportToolBar.CommandArgument = String.Format("{0}|{1}", Presenter.SelectedReportId, parentId);

            // The second argument joins selection with permission using the non-short-circuit &;
            // the third is the permission alone.
            SetToolBarButtonState(CreateNewPALReportToolBar, isItemSelected & Presenter.Permissions.IsAllowCreateNew, Presenter.Permissions.IsAllowCreateNew, ConstImages.CreateNew);
            SetToolBarButtonState(CreateNewFolderToolBar, isItemSelected & Presenter.Permissions.IsAllowCreateNew, Presenter.Permissions.IsAllowCreateNew, ConstImages.FolderClose);
            // Duplicate depends on the selected item being a node rather than on the create
            // permission.
            SetToolBarButtonState(DuplicatePALReportToolBar, isItemSelected & isFolder, Presenter.Permissions.IsAllowCreateNew, ConstImages.Duplicate);
            // When the grid's selected id is 1000, Edit, Delete, Cut and Paste all get false in
            // their second argument.
            SetToolBarButtonState(EditPALReportToolBar, isItemSelected & !isDefaultPALReport, Presenter.Permissions.IsAllowEdit, ConstImages.EditName);
            SetToolBarButtonState(DeletePALReportToolBar, isItemSelected & !isDefaultPALReport, Presenter.Permissions.IsAllowDelete, ConstImages.Delete);
            SetToolBarButtonState(CutPALReportToolBar, isItemSelected & !isDefaultPALReport, Presenter.Permissions.IsAllowDelete, ConstImages.Cut);
            SetToolBarButtonState(PastePALReportToolBar, isItemSelected & !isDefaultPALReport, Presenter.Permissions.IsAllowDelete, ConstImages.PASTE);

            // Copies the permissions to client attributes as the strings "True" or "False".
            this.toolbar.Attributes.Add("IsAllowCreateNew", Presenter.Permissions.IsAllowCreateNew.ToString());
            this.toolbar.Attributes.Add("IsAllowDelete", Presenter.Permissions.IsAllowDelete.ToString());
            this.toolbar.Attributes.Add("IsAllowEdit", Presenter.Permissions.IsAllowEdit.ToString());

            CreateNewPALReportToolBar.Text = Translate("RadToolBarButtonResource1Text");
            // In tree-view mode only the create-new button receives translated text.
            if (!ShowAsTreeView)
            {
                CreateNewFolderToolBar.Text = Translate("RadToolBarButtonResource5Text");
                DuplicatePALReportToolBar.Text = Translate("RadToolBarButtonResource2Text");
                EditPALReportToolBar.Text = Translate("RadToolBarButtonResource3Text");
                DeletePALReportToolBar.Text = Translate("RadToolBarButtonResource4Text");
            }
        }
    }
}
