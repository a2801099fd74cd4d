/*
 * Dialog page that streams one stored attachment to the browser as a file download. The entity
 * comes from the session or the testID query value, and the attachment id and file name come from
 * the query string. The OK button fetches the attachment through the resolved test business layer
 * and writes its bytes to the response. Failures are logged and nothing is sent.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using System;
using System.Web;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Tests;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class DownloadAttachment : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Attachments));
        private int entityId;

        /// <summary>
        /// The session value wins over testID. A failed parse leaves 0, because TryParse writes 0
        /// on failure. If neither source is present, the field's current value is returned.
        /// </summary>
        private int EntityId
        {
            get
            {
                if (Session["currentSelectedNodeId"] != null)
                {
                    int.TryParse(Session["currentSelectedNodeId"].ToString(), out entityId);
                }
                else if (Request["testID"] != null)
                {
                    int.TryParse(Request["testID"], out entityId);
                }
                else
                {
                    _logger.Warn("Could not get the ID of the currently selected entity... Defaulting to '0'.");
                }

                return entityId;
            }
        }

        /// <summary>
        /// Returns -1 when the value is absent. A non-numeric value makes Convert.ToInt32 throw,
        /// which the download's catch block logs.
        /// </summary>
        private int AttachmentID
        {
            get
            {
                if (!string.IsNullOrEmpty(Request["attachmentId"]))
                {
                    return Convert.ToInt32(Request["attachmentId"]);
                }

                return -1;
            }
        }

        /// <summary>
        /// Becomes the download file name in the content-disposition header and appears in the
        /// error text. It is empty when not given.
        /// </summary>
        private string AttachmentName
        {
            get
            {
                if (!string.IsNullOrEmpty(Request["attachmentName"]))
                {
                    return Request["attachmentName"];
                }

                return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            DownloadAttachmentFile();
        }

        private void DownloadAttachmentFile()
        {
            var bl = BLRegistry.Resolve<ITestBL>();

            try
            {
                // The fetch runs before the -1 check, so a missing id still reaches the business
                // layer.
                IAttachment attachment = bl.DownloadAttachment(EntityId, AttachmentID);

                if (AttachmentID != -1)
                {
                    byte[] buffer = new byte[attachment.Data.Length];
                    // Copies the whole stream into memory in a single Read call sized from the
                    // stream's Length.
                    attachment.Data.Read(buffer, 0, (int)attachment.Data.Length);

                    Response.Clear();
                    Response.ClearHeaders();
                    Response.CacheControl = CacheControlType;
                    // Unbuffered output sends bytes to the client as they are written instead of
                    // holding the whole file.
                    Response.BufferOutput = false;
                    Response.ContentType = "application/octet-stream";
                    Response.AddHeader("content-disposition", "attachment; filename=\"" + AttachmentName + "\"");
                    
                    Response.OutputStream.Write(buffer, 0, buffer.Length);
                    
                    Response.Flush();
                    Response.End();


                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the dialog then renders as usual with no message to the
                // user.
                var errorMessage = string.Format("Could not download the following attachment: {0}.\r\nReason: {1}",
                    AttachmentName, ex.Message);
                _logger.Error(errorMessage);
            }
        }
    }
}                
