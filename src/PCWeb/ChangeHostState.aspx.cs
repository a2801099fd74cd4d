/*
 * A dialog page that changes one host's state; the host comes from the "id" query value. On first
 * load it drops the NonOperational choice for a host that runs itself and then selects the host's
 * current state. The button writes the chosen state through the hosts presenter and closes the
 * dialog window with a refresh request.
 */
using System;
using IXVEVO.PC.BL.Hosts;
using Mercury.PC.Util.Logics;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Sites;
using IXVEVO.PC.Web.Presentation.Templates;
using IXVEVO.PC.Web.Presentation.Exceptions;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ChangeHostState : iPCPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "ChangeHostState.js", ResolveUrl("~/PCWeb/Dialogs/ChangeHostState.js"));

            if (!IsPostBack)
            {
                // Options are trimmed before the current state is selected.
                UpdateHostRunTimeState();
                this.SelectedHostState = this.HostsPresenter.GetHostState(HostID);
            }
           
            ddlHostState.Attributes["onChange"] = "onSelectionChanged();";
        }

        /// <summary>
        /// A missing or non-numeric id yields 0.
        /// </summary>
        protected int HostID { get { Int32 res; Int32.TryParse(Request.QueryString["id"], out res); return res; } }

        //The Presenter
        private IHostsPresenter HostsPresenter
        {
            get { return this.Presenter.GetHostsPresenter(); }
        }

        protected void btnSetHostState_Click(object sender, EventArgs e)
        {
            this.HostsPresenter.ChangeHostState(this.HostID, this.SelectedHostState);
            // The new GUID key keeps this block from being skipped as a duplicate registration.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close({refresh:true});", true);
        }

        private HostState SelectedHostState
        {
            // Dropdown values must match HostState names exactly; an unknown value makes
            // Enum.Parse throw.
            get { return (HostState)Enum.Parse(typeof(HostState), this.ddlHostState.SelectedValue); }
            set { this.ddlHostState.SelectedValue = value.ToString(); }
        }

        /// <summary>
        /// A host whose runtime state is RunningSelf is not offered the NonOperational option.
        /// </summary>
        private void UpdateHostRunTimeState()
        {
            if (this.HostsPresenter.GetHostRunTimeState(this.HostID) == BL.Hosts.HostRunTimeState.RunningSelf)
            {
                ListItem item = this.ddlHostState.Items.FindByValue("NonOperational");
                this.ddlHostState.Items.Remove(item);
            }
        }
    }
}
