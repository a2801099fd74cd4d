/*
 * A dialog that zips a run's PAL data and sends the archive to the browser. RunId comes from the
 * "RunId" request value. OK builds the name "Package_<RunId>" and has a DownloadManager, created
 * with the session's external id, zip it. The returned path is then sent as "<name>.zip" through
 * DownloadFileToClient.
 */
using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public class DownloadPALData : DownloadPageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DownloadPALData));

        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnClose;

        private int RunId
        {
            get
            {
                // A missing or empty value logs an error and yields -1, giving the name
                // "Package_-1". A non-numeric value makes Convert.ToInt32 throw a FormatException
                // instead.
                if (!string.IsNullOrEmpty(Request["RunId"]))
                {
                    return Convert.ToInt32(Request["RunId"]);
                }

                _logger.Error("RunId is null");
                return -1;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ExportToProduction.aspx.js", ResolveUrl("~/PCWeb/Dialogs/ExportToProduction.aspx.js"));
        }
       
        protected void btnOK_Click(object sender, EventArgs e)
        {
            DownloadManager downloadManager = new DownloadManager(TypedSession.ExternalSessionID);
            string dirName = string.Format("Package_{0}", this.RunId);
            string directoryPath = downloadManager.ZipPALData(dirName);

            DownloadFileToClient(dirName + ".zip", directoryPath);
        }
    }
}
