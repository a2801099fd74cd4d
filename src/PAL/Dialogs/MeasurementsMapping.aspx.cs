/*
 * Hosts two mapping controls on separate tabs and records the selected tab in a hidden field.
 * Every load registers the control skins, stylesheet and scripts. The first load selects the
 * monitored-hosts tab, and each tab click overwrites the value with that tab's Value.
 */
using System;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.PAL.PresentationModel;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
    public partial class MeasurementsMapping : PALPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterJavaScriptAndSkins();
            if (!IsPostBack)
            {
                // Set only on first load because the hidden field's posted value carries the
                // choice across later postbacks.
                hidChosenTab.Value = "MappingControlMonitoredHosts";
            }
        }

        private void RegisterJavaScriptAndSkins()
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadComboBox));

            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this, "MeasurementsMappingControl.ascx.js", ResolveUrl("~/PAL/Dialogs/MeasurementsMappingControl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PAL/Dialogs/DialogGeneral.js"));
        }

        protected void RadTabStrip1_TabClick(object sender, RadTabStripEventArgs e)
        {
            // Written to the hidden field so the choice survives the next postback.
            hidChosenTab.Value = e.Tab.Value;
        }
    }
}
