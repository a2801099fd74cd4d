/*
 * Renders a loading overlay whose script placeholder is output only while LoaderDisabled is false.
 * The master pages set that flag during their PreRender, before this control's PreRender reads it.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using IXVEVO.PCS.Common.Helper;
using IXVEVO.PC.PCS.Common;
using IXVEVO.PC.PCS.Common.Consts;
using IXVEVO.PC.PCS.Common.Model;
using IXVEVO.PC.PCS.Common.Data;
using IXVEVO.PC.LTOM.Model.Users;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.UI.UserSite.ProjectManager;
using IXVEVO.PC.Trending.Presentation.Resources;
using System.Net.NetworkInformation;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Trending.Presentation.Util;
using IXVEVO.StringInterpolator;
using IXVEVO.PC.Common;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class LoadingOverlayScreen : UserControlBase
    {
        /// <summary>
        /// Determines whether the progress bar is displayed or not.
        /// </summary>
        public bool LoaderDisabled { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Setting Visible to false keeps the placeholder and its script out of the output
            // entirely, so with LoaderDisabled true no loader script reaches the browser.
            loadingScript.Visible = LoaderDisabled==false;
        }
    }
}
