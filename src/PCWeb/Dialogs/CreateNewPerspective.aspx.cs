/*
 * Creates a user perspective by name. Page_Load wires the scripts, the validator message and
 * focus. The click handler rejects a name that already exists; otherwise it adds the personalized
 * template and closes the RadWindow, handing the new template id and name back to the opener.
 */
using IXVEVO.LT.Logger;
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    /// <summary>
    /// Create new User Perspective
    /// </summary>

    public partial class CreateNewPerspective : iPCPersistPage
    {

        #region Properties

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(CreateNewPerspective));

        #endregion Properties

        #region Life Cycle

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "CreateNewPerspective.ascx.js", ResolveUrl("~/PCWeb/Dialogs/CreateNewPerspective.js"));
            
            // The required-field message is an HTML table with the localized text in {0} and the
            // warning icon in {1}.
            RVMonitorprofileName.ErrorMessage = string.Format("<table class='InfoMessage' style='width:200px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>",
              GetLocalResourceObject("InsertPerspectiveName"), ConstImages.WARNING_IMAGE);
            // Clicking the text box runs the client CleanError function so an old message is
            // cleared.
            txtNewPerspectivName.Attributes["onclick"] = "CleanError();";

            // Focus is set only on the first load, not on postbacks.
            if (!Page.IsPostBack) txtNewPerspectivName.Focus();
        }
        #endregion Life Cycle
        #region UI Events
        protected void btnCreateNew_Click(object sender, EventArgs e)
        {
            string perspectiveName = txtNewPerspectivName.Text;

            // On a duplicate name the message is shown and the method returns before anything is
            // added, leaving the dialog open.
            if (this.IsUserPerspectiveNameExists(perspectiveName))
            {
                lblMessages.Text = string.Format("<table class='InfoMessage' style='width:220px;'><tr><td><img src='{1}' /></td><td> {0}</td></tr></table>", GetLocalResourceObject("NameAlreadyExists"), ConstImages.WARNING_IMAGE);
                lblMessages.ForeColor = Color.Red;
                lblMessages.Style["display"] = "";
                return;
            }

            int addedPersonalizedTemplateID = AddUserPersonalizedTemplate(perspectiveName);

            // Doubled braces emit literal braces; the name is JavaScript-encoded so quotes in it
            // cannot break the string literal.
            string jsString = String.Format("GetRadWindow().Close({{ templateId:{0},templateName:'{1}' }});", addedPersonalizedTemplateID, HttpUtility.JavaScriptStringEncode(perspectiveName));

            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), jsString, true);
        }
        #endregion
    }
}
