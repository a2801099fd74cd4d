/*
 * Renames the selected run from a dialog and rejects names that contain any character in
 * _invalidChars. On the first load, the textbox gets the current run name, and the required-field
 * and pattern validators get their messages and pattern. On Rename, the same character check is
 * repeated on the server before the presenter renames the run. A failed rename shows an error
 * label, and a successful one calls closeRenameRunDialog(true) on the client.
 */
using IXVEVO.PC.Globalization;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class RenameRun : iPCPage
    {
        /// <summary>
        /// Single source for both the client validator pattern and the server check, so editing it
        /// changes both.
        /// </summary>
        private readonly char[] _invalidChars = { '\\', '/', '?', '\'', '<', '>', '|', '*', '%', '"' };

        private const string ERR_UNABLE_TO_RENAME = "NewNameNotUnique";
        private const string ERR_INSERT_RUN_NAME = "InsertRunName";
        private const string ERR_RUN_NAME_CHARS = "ErrorOnRenameChars";


        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "RenameRun.aspx.js", ResolveUrl("~/PCWeb/Dialogs/RenameRun.aspx.js"));

            if (!IsPostBack)
            {
                txtRunName.Text = Presenter.GetRunsPresenter().SelectedRunName;
                RVRunName.ErrorMessage = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>",
                       GetLocalResourceObject(ERR_INSERT_RUN_NAME),
                       ConstImages.ERROR_MESSAGE);
                var g = string.Format(GetLocalResourceObject(ERR_RUN_NAME_CHARS).ToString(), string.Join(" ", _invalidChars));
                // The character list contains <, > and quotes, so the message is HTML-encoded
                // before it is placed in the validator markup.
                var encodedMsg = Server.HtmlEncode(g);
                RunNameChars.ErrorMessage = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>",
                    encodedMsg,
                    ConstImages.ERROR_MESSAGE);
                // Regex.Escape keeps the backslash, ?, | and * literal inside the class. The
                // pattern accepts only text with none of the characters, so a/b fails and ab
                // passes.
                RunNameChars.ValidationExpression = string.Format("^[^{0}]*$", Regex.Escape(string.Join("", _invalidChars)));

            }
        }

        protected void btnRename_Click(object sender, EventArgs e)
        {
            var reStr = "[" + Regex.Escape(string.Join("", _invalidChars)) + "]";
            // The text is HTML-decoded first, so an entity such as &lt; counts as <.
            if (Regex.IsMatch(Server.HtmlDecode(txtRunName.Text), reStr))
            {
                var allInvalidChars = JsonConvert.SerializeObject(string.Join("", _invalidChars));
                // Serializing to a JSON string escapes the backslash and double quote. Stripping
                // the outer quotes and escaping single quotes lets the list sit inside the
                // single-quoted alert string.
                var allInvalidCharsEscaped = allInvalidChars.Remove(allInvalidChars.Length - 1).Substring(1).Replace("'", "\\'");
                var msg = string.Format(GetLocalResourceObject(ERR_RUN_NAME_CHARS).ToString(), allInvalidCharsEscaped);

                ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format("alert('{0}');", msg), true);
                return;
            }
            // A false result from Rename shows the not-unique message and leaves the dialog open.
            if (!Presenter.GetRunsPresenter().Rename(Presenter.GetRunsPresenter().SelectedRunId, txtRunName.Text))
            {
                lblMessages.Text = string.Format("<div><div style='float: left; margin-right: 10px; padding-bottom: 4px'><img src='{1}'/></div><div style='display: inline-block; width: calc(100% - 37px)' class='fieldValidator'>{0}.</div></div>",
                GetLocalResourceObject(ERR_UNABLE_TO_RENAME),
                ConstImages.ERROR_MESSAGE);
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "closeRenameRunDialog(true);", true);
            }
        }

    }
}
