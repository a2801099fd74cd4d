/*
 * Redirects every request for this page to the static start page. When a LoginClient cookie is
 * present with any value other than "iPC", the redirect adds the fromQC=true query.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.UI;
using IXVEVO.PC.Web.Presentation.UI.Data;
using IXVEVO.PC.Web.Presentation.UI.Filtering;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Resources = IXVEVO.PC.Web.UI.UserSite.PCWeb.Resources;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Commands;
using IXVEVO.PC.Web.Presentation.UI.Commands;
using IXVEVO.PC.Web.Presentation.ViewState;
using IXVEVO.PC.Web.Commands.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Pages;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.Properties;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class Dashboard : PageBase
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected void Page_Load(object sender, EventArgs e)
        {
            var page = "/loadtest/HTML/StartPage/index.html";
            if(Request.Cookies["LoginClient"] != null && Request.Cookies["LoginClient"].Value != "iPC") 
                page += "?fromQC=true";
            // Response.Redirect with one argument ends the response, so nothing of this page is
            // rendered.
            Response.Redirect(page);
        }
        
     
    }
}
