/*
 * Dialog page that sends a stored result file to the browser when OK is clicked, using the id in
 * the request's resultID value. HTML report results have .zip appended to their name, are fetched
 * to a file path through DownloadManager, and are handed to the base DownloadFileToClient. Every
 * other type is streamed from storage straight into an unbuffered response, which is then ended.
 */
using System;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Results;
using IXVEVO.PC.Web.Presentation.Controls;
using System.Web.UI.WebControls;
using System.Net.Http;
using IXVEVO.PC.Common;
using System.Net.Http.Headers;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSiteSession;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class DownloadResult : DownloadPageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DownloadResult));
      
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnClose;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", this.ResolveUrl("~/JS/DialogWindowOperations.js"));
        }

        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            // -1 means resultID was missing or empty, and the click then does nothing.
            if (this.ResultID != -1)
            {
                IResultBL resultService = BLRegistry.Resolve<IResultBL>();
                IResult result = resultService.Get(this.ResultID);

                // ToUpper makes the type comparison case-insensitive, so "Html Report" also takes
                // the zip path.
                if (result.Type.ToUpper().Equals("HTML REPORT"))
                {
                    result.Name = result.Name = result.Name + ".zip";
                    var downloadManager = new DownloadManager(TypedSession.ExternalSessionID);
                    string filePath = downloadManager.DownloadResult(ResultID, result.Name, null);
                    DownloadFileToClient(result.Name, filePath);
                }
                else
                {
                    // Clearing the response first keeps page markup out of the file. With
                    // BufferOutput off, bytes go to the client as DownloadFileFromStorage writes
                    // them.
                    Response.Clear();
                    Response.ClearHeaders();
                    Response.CacheControl = CacheControlType;
                    Response.BufferOutput = false; // Does not buffer in memory
                    Response.ContentType = "application/octet-stream";
                    // The file name goes through the base class's ToHexString before being quoted
                    // in the header.
                    Response.AddHeader("content-disposition", "attachment; filename=\"" + ToHexString(result.Name) + "\"");
                    resultService.DownloadFileFromStorage(ResultID, result.Name, this.Response.OutputStream);
                    // Ending the response stops the page so nothing is appended after the file
                    // bytes.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Request["resultID"] searches the query string, form, cookies and server variables. An
        /// empty value logs an error and gives -1. Convert.ToInt32 throws on a non-numeric value
        /// rather than returning -1.
        /// </summary>
        private int ResultID
        {
            get
            {
                int resultId;
                if (!string.IsNullOrEmpty(Request["resultID"]))
                {
                    resultId = Convert.ToInt32(Request["resultID"]);
                }
                else
                {
                    _logger.Error("ResultID is null");
                    return -1;
                }
                return resultId;
            }
        }
    }
}
