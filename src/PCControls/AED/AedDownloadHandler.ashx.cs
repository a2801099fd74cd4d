/*
 * Serves an XML string that another page left in session under "AED" as a one-shot file download:
 * the value is removed before anything is written, so a repeated request gets the 404 error.
 */
using System;
using System.Web;
using System.Web.SessionState;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.PAL;

namespace IXVEVO.PC.Web.UI.UserSite.PCControls.AED
{
    /// <summary>
    /// Summary description for AedDownloadHandler
    /// </summary>
    public class AedDownloadHandler : IHttpHandler, IRequiresSessionState
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AedDownloadHandler));

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Any request that carries If-Modified-Since gets a 304 with no body, whatever the
            // date.
            if (context.Request.Headers["If-Modified-Since"] != null)
            {
                context.Response.StatusCode = 304;
                context.Response.SuppressContent = true;
                return;
            }

            try
            {
                string fileName = context.Request["fileName"];
                string result = System.Web.HttpContext.Current.Session["AED"] as string;

                // The value is removed whether or not it turns out to be usable.
                System.Web.HttpContext.Current.Session.Remove("AED");

                // A null or empty value gives a 404 with "DataSet was not found."
                if (string.IsNullOrEmpty(result))
                {
                    ReturnError(context);
                    return;
                }

                context.Response.ContentType = "application/xml";
                context.Response.Cache.SetCacheability(HttpCacheability.Private);
                context.Response.BufferOutput = false;
                // The file name comes straight from the request's "fileName" value.
                context.Response.AddHeader("content-disposition", "attachment;filename=\"" + fileName + "\"");

                context.Response.Write(result);

            }
            catch (Exception ex)
            {
                _logger.Error("Error while downloading dataset.", ex);
                ReturnError(context);
            }
        }

        /// <summary>
        /// Clears the headers and content already set before writing the 404.
        /// </summary>
        private static void ReturnError(HttpContext context)
        {
            context.Response.ClearHeaders();
            context.Response.ClearContent();
            context.Response.StatusCode = 404;

            context.Response.Write("DataSet was not found.");
        }

    }
}
