/*
 * Streams the byte array stored in session under "TrendLogo" as the image response, or redirects
 * to a default logo when none is stored.
 */
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public class Logo : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public void ProcessRequest(System.Web.HttpContext context)
        {
            // The as-cast sends both a missing entry and a non-byte-array value down the redirect
            // path.
            byte[] logo = context.Session["TrendLogo"] as byte[];

            if (logo == null) 
            {
                context.Response.Redirect(VirtualPathUtility.ToAbsolute("~/Images/PC_logo.png"));
                return;
            }

            context.Response.ContentType = "image/jpg";
            context.Response.BinaryWrite(logo);
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
