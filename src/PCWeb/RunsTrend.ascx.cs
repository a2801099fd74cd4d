/*
 * Filter panel for a runs trend view, with a from/to date range, an auto-scaling option and a
 * running-state option. Its only server logic includes Moment.js during init. On load, while no
 * from date is chosen, it exposes both date pickers' client ids as global script variables.
 */
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.General;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class RunsTrend : iPCViewControl
    {
        protected Label lblDateFilter;
        protected Label lblFromDate;
        protected RadDatePicker datePickerFrom;
        protected Label lblToDate;
        protected RadDatePicker datePickerTo;
        protected Label lblSelectMeasurements;
        protected Label lblScaling;
        protected CheckBoxHPX cbAutoScaling;
        protected Label lblEnableAutomaticScaling;
        protected Label lblState;
        protected CheckBoxHPX cbIncludeRunningState;
        protected Label lblIncludeRunsInRunningState;
        protected Label lblMessage;
        protected Label lblMessageFilter;

        protected void Page_Init(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "Moment.js", ResolveUrl("~/JS/Moment.js"));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The check looks only at datePickerFrom. A value in datePickerTo alone does not stop
            // registration, and once the from date is set, neither client id is published on that
            // request.
            if (!datePickerFrom.SelectedDate.HasValue)
            {
                string str = string.Format("var datePickerFromClientId = '{0}';", datePickerFrom.ClientID);
                str += string.Format("var datePickerToClientId = '{0}';", datePickerTo.ClientID);
                ScriptManager.RegisterClientScriptBlock(Page, GetType(), Guid.NewGuid().ToString(), str, true);
            }
        }                
    }
}
