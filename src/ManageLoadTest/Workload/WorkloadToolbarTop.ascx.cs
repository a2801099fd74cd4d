/*
 * Registers the toolbar's client script on every load and shows or hides the toolbar's options
 * item according to ShowOptions. GroupDataForClient holds lists of column header texts and integer
 * column totals.
 */
using IXVEVO.PC.Web.UI.UserSite.Images;

using System;
using System.ComponentModel;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload
{
    public partial class WorkloadToolbarTop : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
			PageHeaderManager.RegisterJavascriptInclude(Page, "WorkloadToolBarTop.ascx.js", ResolveUrl("~/ManageLoadTest/Workload/WorkloadToolBarTop.ascx.js"));
            groupsToolbartop.FindItemByValue("options").Visible = ShowOptions;
        }

        /// <summary>
        /// The value defaults to true through the field initializer; the attribute only informs
        /// designers.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowOptions
        {
            get { return _ShowOptions; }
            set { _ShowOptions = value; }
        }
        private bool _ShowOptions = true;
    }

    public class GroupDataForClient
    {
        public System.Collections.Generic.List<string> ColumnHeaders = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<int> ColumnTotals = new System.Collections.Generic.List<int>();
    }
}
