/*
 * Hosts the usage reports page and registers its scripts and Telerik skins. On the first
 * non-postback load, it replaces the session's presenter with a new one and then loads user
 * templates. A static page method lets the client report its container size. That size is stored
 * on the dashboard presenter of the session presenter, so it relies on the page having loaded
 * earlier in the same session.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Services.ReportingEx;
using Microsoft.Reporting.WebForms;
using System.Web.Services;
using IXVEVO.PC.Services.ReportingEx.Web;
using Telerik.Web.UI;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL;

namespace IXVEVO.PC.Web.UI.UserSite.ReportingEx
{
    public class UsageReports : iPCPersistPage
    {
        protected RadSplitter splitReports;
        protected RadPane pnlTrendingReports;
        protected IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectReports ProjectReports;

        protected void Page_Load(object sender, EventArgs e)
        {
            Web.UI.PageHeaderManager.RegisterJavascriptInclude(this, 
                                        "ProjectReports.ascx.js", 
                                        ResolveUrl("~/PCWeb/ProjectReports.ascx.js"));
            Web.UI.PageHeaderManager.RegisterJavascriptInclude(this, 
                                        "UsageReports.ascx.js",
                                        ResolveUrl("~/ReportingEx/UsageReports.aspx.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadSplitter), Skins.Default);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip), Skins.Default);

            // Postbacks keep the existing presenter and templates; only the initial load resets
            // them.
            if (!IsPostBack)
            {
                ClearPresenter();

                Session[PageBase.iPCPresenterKey] = new Presenter();
                LoadUserTemplates();
            }

        }

        [WebMethod]
        public static void SetContainerSize(string width, string height)
        {
            // The presenter is looked up by the same session key that Page_Load fills.
            IPresenter presenter = HttpContext.Current.Session[PageBase.iPCPresenterKey] as IPresenter;

            int w, h;

            // A value that fails to parse becomes 0, e.g. "auto" or an empty string.
            int.TryParse(width, out w);
            int.TryParse(height, out h);

            presenter.GetDashboardPresenter().ClientWidth = w;
            presenter.GetDashboardPresenter().ClientHeight = h;
        }

    }
}
