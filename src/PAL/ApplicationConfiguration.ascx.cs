/*
 * Hosts the application configuration tab control and, on each load, registers the page-level
 * resources it relies on. These are Telerik skins for the grid, toolbar, tree view, tab strip and
 * splitter, two client scripts from the PAL folder and the shared stylesheet. Registration happens
 * in Page_Load through the skin and header helper utilities, so it also runs on postbacks.
 */
using System;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Application Configuration Page
    /// </summary>
    public class ApplicationConfiguration : iPCPage
    {
        /// <summary>
        /// Declared by the markup; nothing in this page's code reads or sets it.
        /// </summary>
        protected ApplicationConfigurationTab AppConfiguration;

        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterJavaScriptAndSkins();
        }

        private void RegisterJavaScriptAndSkins()
        {
            // A Telerik control type added to this page needs its own line here for its skin to be
            // registered.
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadTreeView));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadTabStrip));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(Telerik.Web.UI.RadSplitter));

            // reqired for proper RadTreeView rendering (right-to-left handling)
            PageHeaderManager.RegisterJavascriptInclude(this, "ApplicationStructureTree.ascx.js", ResolveUrl("~/PAL/ApplicationStructureTree.ascx.js"));

            // required for toggling app configuration
            PageHeaderManager.RegisterJavascriptInclude(this, "ApplicationConfigurationTab.ascx.js", ResolveUrl("~/PAL/ApplicationConfigurationTab.ascx.js"));
            // required to resolve stylesheet path
            PageHeaderManager.RegisterStylesheetLink(this,"styles.css",ResolveUrl("~/PCWeb/styles.css"), true);
        }
    }
}
