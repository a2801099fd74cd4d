/*
 * Dialog that asks for a number of load generators and hands it back to client script. On OK, the
 * text box value is parsed and a setHostNumber(n) call is emitted as a client script block.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Common;
using IXVEVO.PC.LT.Design.Model;
using IXVEVO.PC.LT.Design.Presentation;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Web.UI.UserSite.WizardsControl;
using Telerik.Web.UI;
using IXVEVO.PC.LT.Design.Model.Workload;
using IXVEVO.PC.LT.Design.Presentation.Load;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{

    public partial class HostNumber : ManageLoadTestBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "HostNumber.aspx.js", ResolveUrl("~/ManageLoadTest/HostNumber.aspx.js"));

            CurrentMaster.Body.Style.Add("margin-top", "0px");
            // Sets the box width to about five characters.
            txtLoadGeneratorsNumber.Attributes.Add("size", "5");
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            int numberOfHosts;
            // A failed parse leaves 0, so empty or non-numeric text emits setHostNumber(0); "12"
            // emits setHostNumber(12).
            int.TryParse(txtLoadGeneratorsNumber.Text, out numberOfHosts);

            string hostNumberFunction = String.Format("setHostNumber({0});", numberOfHosts);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), hostNumberFunction, true);
        }

    }
}
