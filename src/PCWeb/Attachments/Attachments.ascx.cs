/*
 * Lists an entity's attachments in a RadGrid and also serves requests sent by its client script. A
 * "FileUpload" request uploads the posted files, a "DeleteAttachment" request deletes the ids in a
 * comma-separated list, and a "ChangeDescription" request stores a description read from the
 * request body. These actions run only on non-postback requests, and their failures answer with
 * status 500 and a localized message. Uploads are filtered by two site parameters, an extension
 * blacklist and a maximum size; the names of blocked files go into blockedFiles and are reported
 * after the upload loop. Every load ends by rebinding the grid for the entity whose id comes from
 * "testID" or from the session value set by a hidden field.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Telerik.Web.UI;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class Attachments : System.Web.UI.UserControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Attachments));

        private const string PARENT_TYPE = "test";
        private int entityId;

        /// <summary>
        /// Holds the attachments last fetched. DeleteAttachment refetches into it so that it can
        /// report failed deletions by name.
        /// </summary>
        private List<IAttachment> attachmentsOnDisplay = new List<IAttachment>();

        /// <summary>
        /// Created only for FileUpload requests, before StartUpload runs. It maps a file name to
        /// the reason the file was blocked, and a repeated name overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, BlacklistReason> blockedFiles;

        /// <summary>
        /// The blacklist and maximum size are cached per control instance on first use. An empty
        /// parameter value is fetched again on every access.
        /// </summary>
        private string fileExtensionRestrictions;
        private string uploadFileMaxSize;

        private int EntityId
        {
            get
            {
                if (Request["testID"] != null)
                {
                    if (!int.TryParse(Request["testID"], out entityId))
                    {
                        _logger.Error(string.Format("Could not parse entity id: {0}. The value is not a valid integer.", Request["testID"]));
                    }
                }
                else if (Session["EntityId"] != null)
                {
                    if (!int.TryParse(Session["EntityId"].ToString(), out entityId))
                    {
                        _logger.Error(string.Format("Could not parse entity id: {0}. The value is not a valid integer.", Session["EntityId"]));
                    }
                }

                return entityId;
            }
        }

        private string SiteAdminBlacklist
        {
            get
            {
                if (string.IsNullOrEmpty(fileExtensionRestrictions))
                {
                    fileExtensionRestrictions = GetFileRestrictions();
                }

                return fileExtensionRestrictions;
            }
        }

        private string UploadFileMaxSize
        {
            get
            {
                if (string.IsNullOrEmpty(uploadFileMaxSize))
                {
                    uploadFileMaxSize = GetUploadFileMaxSize();
                }

                return uploadFileMaxSize;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "localization.js", this.ResolveUrl("~/JS/localization.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "Attachments.ascx.js", this.ResolveUrl("~/PCWeb/Attachments/Attachments.ascx.js"));
            PageHeaderManager.RegisterStylesheetLink(this.Page, "Attachments.css", this.ResolveUrl("~/PCWeb/Attachments/Attachments.css"), true);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadGrid), Skins.Black);

            if (!IsPostBack)
            {
                // Only the first of these request keys that is present is handled.
                if (Request["FileUpload"] != null)
                {
                    blockedFiles = new Dictionary<string, BlacklistReason>();
                    StartUpload();
                }
                else if (Request["DeleteAttachment"] != null)
                {
                    var attachmentToDelete = Request["DeleteAttachment"];
                    DeleteAttachment(attachmentToDelete);
                    // PopulateGrid later sets a fresh data source and binds again, so the grid
                    // shows the list after the deletions.
                    AttachmentsGrid.DataBind();
                }
                else if (Request["ChangeDescription"] != null)
                {
                    string attachmentId = Request["AttachmentId"];
                    // The description is the whole raw request body, not a form field.
                    string description = new StreamReader(System.Web.HttpContext.Current.Request.InputStream).ReadToEnd();
                    int attachmentIdValue;
                    if (int.TryParse(attachmentId, out attachmentIdValue))
                    {
                        UpdateDescription(attachmentIdValue, description);
                    }
                    else
                    {
                        _logger.Error(string.Format("Could not parse the value: {0}.", attachmentId));
                    }
                }
            }

            PopulateGrid();
        }

        protected void AttachmentsGrid_OnItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                GridDataItem item = (GridDataItem)e.Item;
                HyperLink link = (HyperLink)item["NameColumn"].Controls[0];
                // Both arguments are JavaScript-encoded, so a quote or backslash in a name or id
                // does not end the single-quoted argument.
                link.Attributes.Add("onclick", "downloadAttachment('" + HttpUtility.JavaScriptStringEncode(item["IdColumn"].Text) + "','" + HttpUtility.JavaScriptStringEncode(link.Text) + "');");
                link.Attributes.Add("style", "cursor:pointer");
            }
        }

        protected void btnGridPopulator_OnClick(object sender, EventArgs e)
        {
            PopulateGrid();
        }

        protected void selectedEntity_OnValueChanged(object sender, EventArgs e)
        {
            var field = sender as HiddenField;

            if (field != null)
            {                
                // Stored as the field's string; EntityId parses it on later requests.
                Session["EntityId"] = field.Value;
            }
        }

        private void PopulateGrid()
        {
            // An id of 0 means no entity could be read, and the grid is then left unbound.
            if (EntityId == 0)
            {
                return;
            }

            var fetchedAttachments = BLRegistry.Resolve<IAttachmentBL>().GetAttachments(EntityId, PARENT_TYPE);
            // When the fetch returns nothing, attachmentsOnDisplay keeps its earlier contents, but
            // the grid is still bound to an empty collection.
            if (fetchedAttachments.Any())
            {
                attachmentsOnDisplay.Clear();
                attachmentsOnDisplay = fetchedAttachments.ToList();
            }

            var attachmentsCollection = new List<AttachmentView>();
            foreach (var item in fetchedAttachments)
            {
                attachmentsCollection.Add(item.ToAttachmentView());
            }
            

            AttachmentsGrid.DataSource = attachmentsCollection;
            AttachmentsGrid.DataBind();
        }

        private void UpdateDescription(int attachmentId, string description)
        {
            var attachment = BLRegistry.Resolve<IAttachmentBL>();
            var attach = BLRegistry.Resolve<IAttachment>();
            if (attach != null)
            {
                attach.LastModified = DateTime.Now;
                attach.Description = description;
                try
                {
                    // On failure the response carries the FailedToUpload message, with the
                    // exception text in its {0}, and status 500.
                    attachment.UpdateAttachmentDescription(attachmentId, description);
                }
                catch (Exception ex)
                {
                    var localizedMessage = string.Format(GetLocalResourceObject("FailedToUpload").ToString(), ex.Message);
                    WriteErrorResponse(localizedMessage);
                }
            }
        }

        #region Upload

        private void StartUpload()
        {
            try
            {
                // Any exception from collecting, uploading or reporting ends up here. Exceptions
                // from a single file's upload are caught inside UploadAttachments and reported
                // there instead.
                var attachmentsToUpload = RetrieveAttachmentsToUpload();
                UploadAttachments(attachmentsToUpload);
                ReportBlacklistedItems();
            }
            catch (Exception ex)
            {
                var localizedMessage = string.Format(GetLocalResourceObject("FailedToProcess").ToString(), ex.Message);
                WriteErrorResponse(localizedMessage);
            }
        }

        private void ReportBlacklistedItems()
        {
            // Joins the reasons, not the file names, with ", ". One file blocked by extension and
            // one by size give "Extension, Size".
            if (blockedFiles.Count > 0)
            {
                var combinedReasons = string.Empty;

                var counter = 1;
                foreach (var reason in blockedFiles)
                {
                    if (counter == blockedFiles.Count)
                    {
                        combinedReasons += reason.Value;
                    }
                    else
                    {
                        combinedReasons += string.Concat(reason.Value, ", ");
                    }
                    counter++;
                }

                var localizedMessage = string.Format(GetLocalResourceObject("BlacklistedFiles").ToString(), combinedReasons);
                WriteErrorResponse(localizedMessage);
            }
        }

        private List<IAttachment> RetrieveAttachmentsToUpload()
        {
            // An empty upload is only logged; the loop below then returns an empty list.
            if (Request.Files.Count <= 0)
            {
                _logger.Error("Couldn't find anything to upload.");
            }

            var files = Request.Files;

            var attachmentsToUpload = new List<IAttachment>();
            // Enumerating the file collection yields the form field names, and each name is then
            // used to look up its posted file.
            foreach (string file in files)
            {
                var httpFile = files[file];
                if (httpFile != null)
                {
                    attachmentsToUpload.Add(httpFile.ToAttachmentEntity());
                }
            }

            return attachmentsToUpload;
        }

        private bool FileSizeExceedesMaximum(int fileSize)
        {
            int maximumFileSize;
            // A missing or non-integer parameter means no size limit. A size equal to the maximum
            // passes, so with "1048576" a 1048577-byte file is blocked.
            var convertionSucceeded = int.TryParse(UploadFileMaxSize, out maximumFileSize);

            if (convertionSucceeded)
            {
                return fileSize > maximumFileSize;
            }

            return false;
        }

        private bool FileExtensionIsBlacklisted(string fileExtension)
        {
            // Dots are removed, so ".EXE" becomes "EXE".
            if (fileExtension.Contains("."))
            {
                fileExtension = fileExtension.Replace(".", "");
            }

            // The check is a case-insensitive substring search of the raw parameter text; "BAT" is
            // blocked by the value "exe,bat". A file with no extension is never blocked.
            return fileExtension.Length > 0 && !string.IsNullOrEmpty(SiteAdminBlacklist) && SiteAdminBlacklist.IndexOf(fileExtension, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void UploadAttachments(List<IAttachment> attachmentsToUpload)
        {
            var service = BLRegistry.Resolve<IAttachmentBL>();
            var faultyAttachments = new Dictionary<string, string>();

            foreach (var attachment in attachmentsToUpload)
            {
                // The extension is checked before the size, so a file that is both blacklisted and
                // too large is recorded as Extension.
                if (FileExtensionIsBlacklisted(Path.GetExtension(attachment.Name)))
                {
                    blockedFiles[attachment.Name] = BlacklistReason.Extension;
                    continue;
                }

                if (FileSizeExceedesMaximum((int)attachment.Data.Length))
                {
                    blockedFiles[attachment.Name] = BlacklistReason.Size;
                    continue;
                }

                try
                {
                    service.Upload(EntityId, attachment);
                }
                catch (Exception e)
                {
                    faultyAttachments.Add(attachment.Name, e.Message);
                }
            }

            // Upload failures are written before ReportBlacklistedItems runs, so one response can
            // hold both messages.
            if (faultyAttachments.Count > 0)
            {
                var errorMessagePrefix = GetLocalResourceObject("FailedToUploadMessagePrefix").ToString();
                var errorMessageBody = GetLocalResourceObject("FailedToUploadMessageBody").ToString();
                var errorMessage = BuildErrorMessage(faultyAttachments, errorMessagePrefix, errorMessageBody);
                WriteErrorResponse(errorMessage);
            }
        }
        #endregion

        #region Deletion

        private void DeleteAttachment(string selectedAttachments)
        {
            var attachmentIds = ParseAttachmentIds(selectedAttachments);
            var faultyAttachments = new Dictionary<string, string>();

            var service = BLRegistry.Resolve<IAttachmentBL>();
            // Fetched before deleting so that the names of failed attachments can still be found.
            attachmentsOnDisplay = service.GetAttachments(EntityId, PARENT_TYPE).ToList();

            foreach (var attachmentId in attachmentIds)
            {
                try
                {
                    service.DeleteAttachmentEntity(attachmentId);
                }
                catch (Exception e)
                {
                    // A failed id that is not in the fetched list is left out of the error
                    // message.
                    var faultyAttachment = attachmentsOnDisplay.FirstOrDefault(x => x.ID == attachmentId);
                    if (faultyAttachment != null)
                    {
                        faultyAttachments.Add(faultyAttachment.Name, e.Message);
                    }
                }
            }

            if (faultyAttachments.Count > 0)
            {
                var errorMessagePrefix = GetLocalResourceObject("FailedToDeleteMessagePrefix").ToString();
                var errorMessageBody = GetLocalResourceObject("FailedToDeleteMessageBody").ToString();
                var errorMessage = BuildErrorMessage(faultyAttachments, errorMessagePrefix, errorMessageBody);
                WriteErrorResponse(errorMessage);
            }
        }
        #endregion

        #region Utils
        private string BuildErrorMessage(Dictionary<string, string> faultyAttachments, string messagePrefix, string messageBody)
        {
            // Builds the prefix line followed by one line per attachment; the body format receives
            // the name as {0} and the error text as {1}.
            var errorMessageBuilder = new StringBuilder(messagePrefix);
            errorMessageBuilder.AppendLine();
            foreach (var attachment in faultyAttachments)
            {
                errorMessageBuilder.AppendLine(string.Format(messageBody, attachment.Key, attachment.Value));
            }

            return errorMessageBuilder.ToString();
        }

        private void WriteErrorResponse(string errorMessage)
        {
            // Status 500 marks the response as failed for the client script. Repeated calls append
            // their text to the same response.
            Response.StatusCode = 500;
            Response.Write(errorMessage);
        }

        private List<int> ParseAttachmentIds(string currentlySelectedAttachmentIds)
        {
            string[] ids;
            var result = new List<int>();

            if (currentlySelectedAttachmentIds.Contains(","))
            {
                ids = currentlySelectedAttachmentIds.Split(',');
            }
            else
            {
                ids = new[] {currentlySelectedAttachmentIds};
            }

            // Entries that are not numbers are skipped, so "3,x,5" gives [3, 5].
            for (var i = 0; i < ids.Length; i++)
            {
                int currentId;
                if (int.TryParse(ids[i], out currentId))
                {
                    result.Add(currentId);
                }
            }

            return result;
        }
        #endregion

        private string GetFileRestrictions()
        {
            var service = BLRegistry.Resolve<IXVEVO.PC.BL.Server.IServerBL>();

            // Reads the extension blacklist from the site parameters.
            return service.GetSiteParameter("FILE_EXTENSION_BLACK_LIST_UPLOAD");
        }

        private string GetUploadFileMaxSize()
        {
            var service = BLRegistry.Resolve<IXVEVO.PC.BL.Server.IServerBL>();

            // Reads the upload size limit text, which is compared against the attachment stream
            // length.
            return service.GetSiteParameter("UPLOAD_ATTACH_MAX_SIZE");
        }
    }
}
