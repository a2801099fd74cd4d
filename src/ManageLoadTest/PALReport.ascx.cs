/*
 * Carries a selection of script tree nodes and a Vuser count from the PAL report control to
 * whatever handles its AddScriptToGrid event. PALReport registers its client scripts on each load.
 * AddGroupToScheduler builds a node, stores its protocol and script types as attributes under the
 * two public key names, and raises the event with it.
 */
using IXVEVO.PC.LT.Design.Model;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.LTOM.Model.PAL;
using IXVEVO.PC.LTOM.DataModel.Presentation.Entities.PAL;
using IXVEVO.PC.LT.Design.Presentation.PAL;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class PALReportSelectedEventArgs : EventArgs
    {
        public IEnumerable<RadTreeNode> Selection { get; set; }
        public int VUsers { get; set; }

        public PALReportSelectedEventArgs(IEnumerable<RadTreeNode> selection, int vusers)
        {
            this.Selection = selection;
            this.VUsers = vusers;
        }
    }

    public class PALReport : ManageLoadTestUserControlBase
    {
        public event EventHandler<PALReportSelectedEventArgs> AddScriptToGrid;

        /// <summary>
        /// These attribute keys are shared by sender and receiver. A handler reading
        /// node.Attributes must use the same strings to find a node's protocol and script type.
        /// </summary>
        public static string PROTOCOL_TYPE_ATTRIBUTE = "ProtocolType";
        public static string SCRIPT_TYPE_ATTRIBUTE = "ScriptType";

        protected RadToolBar toolbar;
        protected HiddenField HidSelectedReportID;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "PALReport.ascx.js", ResolveUrl("~/ManageLoadTest/PALReport.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "ManageGeneral.js", this.ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "GroupsGridCntrl.ascx.js", this.ResolveUrl("~/ManageLoadTest/Workload/GroupsGridCntrl.ascx.js"));
        }

        protected void ButtonClicked(object sender, EventArgs args)
        {
        }
               

        /// <summary>
        /// Builds a one-node selection, pairs it with a Vuser count and passes both to the
        /// AddScriptToGrid handlers.
        /// </summary>
        private void AddGroupToScheduler()
        {
            System.Collections.Generic.List<RadTreeNode> l = new System.Collections.Generic.List<RadTreeNode>();
            
            int userDefinedVUsers = 40;

            RadTreeNode node = new RadTreeNode();
            node.Value = "5";
            node.Text = "Check_LG";
            node.Attributes[PROTOCOL_TYPE_ATTRIBUTE] = "C Vuser!";
            node.Attributes[SCRIPT_TYPE_ATTRIBUTE] = "Web2";
            l.Add(node);

            PALReportSelectedEventArgs e = new PALReportSelectedEventArgs(l, userDefinedVUsers);

            // Invoke runs the handlers synchronously, so every subscriber has finished before this
            // method returns.
            AddScriptToGrid.Invoke(this, e);
        }
    }
}
