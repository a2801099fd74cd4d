/*
 * Serves as the master page for dialog windows. It exposes the actions pane, the help pane and the
 * close and help buttons to content pages, publishes the actions pane's client id to script and
 * includes its own script file. Help is shown only when a topic is set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.PCS.Common.Helper;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using System.Web.Configuration;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class DialogAjaxTemplate : System.Web.UI.MasterPage
    {
        public string TopicId { get; set; }

        public HtmlGenericControl ActionsPaneDiv
        {
            get { return this.divActionsPane; }
        }

        public HtmlGenericControl HelpPaneDiv
        {
            get { return this.HelpPane; }
        }
        public Button BtnClose
        {
            get { return this.btnClose; }
        }

        public Button BtnHelp
        {
            get { return this.btnHelp; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), Guid.NewGuid().ToString(), "var divActionsPaneClientId = '" + divActionsPane.ClientID + "';", true);
			PageHeaderManager.RegisterJavascriptInclude(this.Page, "DialogAjaxTemplate.Master.js", this.ResolveUrl("~/Templates/DialogAjaxTemplate.Master.js"));

            // Content pages can set TopicId in their own Load, which runs before the master's
            // Load. A null topic hides both the help button and its pane, while an empty string
            // still shows them with an empty topic.
            if (this.TopicId != null)
            {
                btnHelp.Topic = this.TopicId;
             }
            else
            {
                btnHelp.Visible = false;
                this.HelpPane.Visible = false;
            }
        }
    }
}
