/*
 * Page code-behind with an empty load handler. Apart from what it inherits from PageBase, it only
 * declares the lblLoading label control field.
 */
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Activation;
using System;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using System.Security.Principal;
using System.Security;
using System.Web.UI.WebControls;
using System.Web.UI;
using IXVEVO.PC.LicensesIntegration;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class Loading : PageBase
    {
        protected Label lblLoading;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }   
}
