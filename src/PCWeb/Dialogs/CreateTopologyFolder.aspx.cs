/*
 * Backs a dialog that creates a topology folder under the parent given by the ParentId query
 * parameter or the referrer's query. Page_Load registers scripts and styles, clears errors on
 * typing and sets the required-field message from local resources. btnOK_Click creates the folder
 * through the topology presenter and selects it. It then clears the session's cached topology tree
 * nodes and closes the RadWindow with a refresh flag.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using IXVEVO.PC.Web.UI.UserSite.UI.LTDesign.BPModel;
using IXVEVO.PC.Websites;

using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Common;

using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Constants;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class CreateTopologyFolder : iPCPersistPage
    {
        #region Static
        /// <summary>
        /// Local resource key for the message shown when creation returns a negative id.
        /// </summary>
        private const string ERR_CREATE_TOPOLOGY_FOLDER = "UnableToCreate";

        #endregion

        /// <summary>
        /// 0 when ParentId is missing or non-numeric, because TryParse leaves the out value at 0.
        /// </summary>
        private int FolderParentId
        {
            get
            {
                string parentIdStr = null;

                if (Request.QueryString["ParentId"] != null)
                {
                    parentIdStr = Request.QueryString["ParentId"];
                }
                else if (Request.UrlReferrer != null)
                {
                    parentIdStr = HttpUtility.ParseQueryString(Request.UrlReferrer.Query)["ParentId"];
                }

                int parentId;
                Int32.TryParse(parentIdStr, out parentId);

                return parentId;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/Styles.css"), addInFront: true);
            PageHeaderManager.RegisterStylesheetLink(this, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), addInFront: true);
            PageHeaderManager.RegisterStylesheetLink(this, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), addInFront: true);

            TxtTopologyFolderName.Attributes.Add(@"onKeyDown", @"javascript:ClearErrorMessages();");
            TxtTopologyFolderName.Focus();

            // This message is a table with the warning image, and its text is read through
            // GetLocalResourceObject.
            RequiredFieldValidator1.ErrorMessage = string.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td><font color='red'>{0}</font></td></tr></table>"
                                                                                                , GetLocalResourceObject(@"InsertTopologyFolderName")
                                                                                                , ConstImages.WARNING_IMAGE);
        }
       
        protected void btnOK_Click(object sender, EventArgs e)
        {
            var name = TxtTopologyFolderName.Text;
            var id = 0;

            // Parent 0 skips creation and leaves id at 0; that is not negative, so the code below
            // selects "topology-folder:0" and closes.
            if (FolderParentId != 0)
            {
                id = base.Presenter.GetTopologyPresenter().CreateTopologyFolder(name, FolderParentId);
            }

            // A negative id from CreateTopologyFolder signals failure; the dialog stays open with
            // the error message.
            if (id < 0)  //there was a problem
            {
                lblCreateMessages.Text = string.Format("<div style='display:inline-flex;'><div style='display: inline-block;'><img style='vertical-align: middle; margin-right: 10px; padding-bottom: 4px;' src='{1}'/></div><div style='display: inline-block;' class='fieldValidator'>{0}</div></div>"
                                                                                                , GetLocalResourceObject(ERR_CREATE_TOPOLOGY_FOLDER)
                                                                                                , ConstImages.ERROR_MESSAGE);
                return;
            }
            else
            {
                // Selects for example "topology-folder:5" and sets the override flag so this
                // selection is used rather than the user's previous one.
                base.Presenter.GetTopologyPresenter().SetSelectedTopologyNode("topology-folder:" + id);
                base.Presenter.GetTopologyPresenter().OverrideUserSelectionTopology = true;
            }

            TypedSession.TopologiesTreeNodes = null;
            // Passes {refresh:true} to Close, giving the opener's close handler an argument to
            // read.
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), Guid.NewGuid().ToString(),
                @"GetRadWindow().Close({refresh:true});", true);
        }
    }

}
