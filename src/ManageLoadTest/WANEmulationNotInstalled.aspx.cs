/*
 * Page whose load handler only registers the shared dialog-window script and sets the help topic
 * for network virtualization; it holds no other logic or state.
 */
using IXVEVO.PC.Web.UI.UserSite;

using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using DundasWebChart;

using IXVEVO.LT.Design.Presentation;
using IXVEVO.LT.Model;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Report;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Collections;
using IXVEVO.PC.Common.Extensions;
using IXVEVO.PC.LT.Design.Presentation;
using IXVEVO.PC.LT.Design.Presentation.LoadTestPack;
using IXVEVO.PC.LT.Design.Presentation.LoadTestPack.AdditionalFilesHandling;
using IXVEVO.PC.LT.Design.Presentation.LTStatusHelpers;
using IXVEVO.PC.LT.Design.Presentation.LTTrendingSerializeObj;
using IXVEVO.PC.LT.Design.Presentation.ScriptBrowser;
using IXVEVO.PC.LT.Design.Presentation.ServerAgentSelection;
using IXVEVO.PC.LT.Design.Presentation.SlaModel;
using IXVEVO.PC.LT.Design.Presentation.Trending;
using IXVEVO.PC.LT.Design.Presentation.Trending.LiveTrending.SLA;
using IXVEVO.PC.LT.Design.Presentation.Trending.PostRunTrending.DrillUp;
using IXVEVO.PC.LT.Design.Presentation.Trending_New;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Model;
using IXVEVO.PC.RTS;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Topology.BL;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.Helpers;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class WANEmulationNotInstalled : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every load, postbacks included, so the dialog script is included in
            // every response.
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", this.ResolveUrl("~/JS/DialogWindowOperations.js"));

            // Set on each load from the project's resource strings.
            HelpTopic = Properties.Resources.HELP_TOPIC_NETWORK_VIRTUALIZATION;
        }
        
    }
}
