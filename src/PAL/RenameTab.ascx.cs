using System;
using System.Linq;
using AjaxControlToolkit;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Model;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PC_Common;
using System.Web.UI;
using IXVEVO.PC.SecurityHandler;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.LT.Model;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class RenameTab : PALPageBase
    {
        #region Private members

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RenameTab));
        private Tab tab;

        #endregion

        #region WebControls

        protected global::System.Web.UI.WebControls.Panel panel1;

        protected global::System.Web.UI.WebControls.Label lblTab;

        protected global::System.Web.UI.WebControls.TextBox txtTabName;

        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RVTabName;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        #endregion

        #region Events

        /// <summary>
        /// Handles the Load event of the Page control
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // With no "index" in the query string TabIndex is -1. If no tab matches, tab is null
            // and the next steps throw.
            tab = Presenter.Tabs.FirstOrDefault(a => a.Index == this.TabIndex);

            if (!Page.IsPostBack)
            {
                // The current name is only loaded on the first request so a postback keeps what
                // the user typed.
                txtTabName.Text = tab.Name;
            }

            PageHeaderManager.RegisterJavascriptInclude(Page, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));

            // The error message is HTML for a small warning table, so the validator needs to
            // render it as markup.
            RVTabName.ErrorMessage = string.Format(@"<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>", Translate("TabNameErrorMessage"), ConstImages.WARNING_IMAGE);
        }

        /// <summary>
        /// On ok button click, Sets the tab name in database
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string resultStr = null;

            // The comparison is case-sensitive, so a change in case alone counts as a rename.
            if (txtTabName.Text != tab.Name)
            {
                // The presenter may change the typed name to keep it unique, so the saved name can
                // differ from the input.
                string newName = Presenter.FindUniqeNameToTab(txtTabName.Text);
                tab.Name = newName; // update name

                // update in database
                Presenter.SaveTab(tab);
                Presenter.LastModifiedByUserName = this.CurrentUserName;

                // refresh:true tells the opener to reload, because the name was saved.
                resultStr = "GetRadWindow().Close({refresh:true});";
            }
            else // Not need to update in Db, because the name was not changed
            {
                resultStr = "GetRadWindow().Close();";
            }

            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(), resultStr, true);
        }

        #endregion

        private int TabIndex
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["index"]))
                {
                    // A non-numeric index makes Convert.ToInt32 throw.
                    return Convert.ToInt32(Request.QueryString["index"]);
                }
                _logger.Error("TabIndex is null");
                return -1;
            }
        }

    }
}
