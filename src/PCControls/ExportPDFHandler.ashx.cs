/*
 * Delivers a PDF that another page left in session as a MemoryStream ("ReportToPDFStream")
 * together with its name ("PDFName"). Both keys are removed after the file is written. Any
 * exception is logged and answered with a 404 and "PDF file was not found."
 */
using IXVEVO.LT.Logger;
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;

namespace IXVEVO.PC.Web.UI.UserSite.PCControls
{
    /// <summary>
    /// Summary description for ExportPDFHandler
    /// </summary>
    public class ExportPDFHandler : IHttpHandler, IRequiresSessionState
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ExportPDFHandler));

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                MemoryStream mst = context.Session["ReportToPDFStream"] as MemoryStream;
                string pdfName = context.Session["PDFName"] as string;
                ReturnRequestAsStream(mst, pdfName, context);

                // These removals run only after the write returns, so an exception leaves both
                // session keys in place.
                context.Session.Remove("ReportToPDFStream");
                context.Session.Remove("PDFName");
            }
            catch (Exception ex)
            {
                _logger.Error("Error while downloading PDF file.", ex);
                ReturnError(context);
            }
        }

        private void ReturnRequestAsStream(MemoryStream mst, string fName, HttpContext context)
        {
            context.Response.ClearContent();
            context.Response.ClearHeaders();

            // The whole header value is path-encoded, so a space in the name, for example, becomes
            // %20.
            string name = HttpUtility.UrlPathEncode(String.Format("attachment;filename=\"{0}.pdf\"", fName));
            context.Response.AppendHeader("Content-Disposition", name);
            context.Response.ContentType = "application/pdf";
            context.Response.OutputStream.Write(mst.ToArray(), 0, mst.ToArray().Length);
            context.Response.Flush();
            // After the flush, Response.Close ends the connection, so nothing else is added to the
            // response.
            context.Response.Close();
        }

        private static void ReturnError(HttpContext context)
        {
            context.Response.ClearHeaders();
            context.Response.ClearContent();
            context.Response.StatusCode = 404;

            context.Response.Write("PDF file was not found.");
        }
    }
}
