/*
 * Serves an embedded report view. On each load it writes the current user's name, authentication
 * token and session token into response cookies. It also exposes the URL and height that the
 * markup uses for the report frame. The URL chooses lab mode or the current project's unique ID.
 * The height comes from the dashboard view when the control sits in one, and otherwise from the
 * dashboard presenter kept in session.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using System.Web;
using IXVEVO.LT.Logger; 

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class ProjectReports : iPCViewControl
	{
        static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ProjectReports));

        private const string COOKIE_USER = "user";
        private const string COOKIE_LWSSO = "LWSSO_COOKIE_KEY";
        private const string QC_SESSION = "QCSession";
  

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Cookies.Add(new HttpCookie(COOKIE_USER, IXVEVO.PC.Security.SSO.AppContext.Current.UserName));
            Response.Cookies.Add(new HttpCookie(COOKIE_LWSSO, IXVEVO.PC.Security.SSO.AppContext.Current.AuthenticationToken));
            Response.Cookies.Add(new HttpCookie(QC_SESSION, IXVEVO.PC.Security.SSO.AppContext.Current.SessionToken));
        }

        protected int ReportHeight
        {
            get
            {
                int iframeHeight;
                // IPC is null outside the dashboard, and the presenter is then read from session
                // under iPCPresenterKey.
                if (IPC == null)
                {
                    //the trend report page is stand alone (not part of the dashboard). Getting the height from the cookie. 
                    var pageSettings = (System.Web.HttpContext.Current.Session[iPCPresenterKey] as IXVEVO.PC.Web.Presentation.Api.IPresenter).GetDashboardPresenter();
                    iframeHeight = pageSettings.ClientHeight;
                        if (pageSettings.ClientHeight == 0)
                        {
                            iframeHeight = 800; //defualt height if the request cooki is not found. 
                        }
                }
                else
                {
                    //the trend report is part of the dashboard - taking- using the dashboard content height.
                    iframeHeight = ViewHeight - 40; 
                }
                // Inside a dashboard, a ViewHeight of 600 gives 560, leaving 40 pixels below the
                // report.
                return iframeHeight; 
            }
        }

        private bool IsRunningFromLabProject
        {
            get { return (Page as PageBase).CurrentProjectName == "LAB_PROJECT"; }
        }

        protected string ReportsUrl
        {
            get
            {
                // The lab project gets a fixed URL with LAB=1; any other project passes its own
                // unique ID as projectUID.
                if (IsRunningFromLabProject)
                {
                    return String.Format("/Admin/index.html?LAB=1");
                }
                else
                {
                    IXVEVO.PC.BL.Projects.IProjectBL proj = IXVEVO.PC.BL.BLRegistry.Resolve<IXVEVO.PC.BL.Projects.IProjectBL>();
                    var currentProj = proj.GetCurrent();
                    return String.Format("/Admin/index.html?projectUID={0}", currentProj.UniqueID);
                }
            }
        }

    }
}
