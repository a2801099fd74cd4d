/*
 * Lets a user attach a web link to an entity. A click on OK first checks the name and URL fields.
 * It then writes a temporary Internet shortcut file that holds the URL, uploads that file as an
 * attachment and deletes the temporary file afterwards. The entity id comes from the "testID"
 * request value, or from the "EntityId" session value when the request has none. After the upload,
 * the last attachment that the business layer returns for the entity gets a description: the
 * HTML-encoded description text, or the URL when that text is empty. Failures appear in an error
 * label and image, and a successful upload runs a client script.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Presentation.Common;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class AddUrlAttachment : iPCPage
    {
        /// <summary>
        /// Appended both to the temporary file name and to the uploaded attachment name, so the
        /// name "Docs" becomes "Docs.url".
        /// </summary>
        private const string UrlExtension = ".url";
        private const string PARENT_TYPE = "test";
        /// <summary>
        /// TryParse sets this to 0 when parsing fails, and it stays 0 when neither source is
        /// present; btnOK_Click skips the upload for 0.
        /// </summary>
        private int entityId;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Attachments));

        #region Properties

        private int EntityId
        {
            get
            {
                // The query or form value takes precedence over the session value.
                if (Request["testID"] != null)
                {
                    if (!int.TryParse(Request["testID"], out entityId))
                    {
                        _logger.Error(string.Format("Could not parse entity id: {0}. The value is not a valid integer.",
                            Request["testID"]));
                    }
                }
                else if (Session["EntityId"] != null)
                {
                    if (!int.TryParse(Session["EntityId"].ToString(), out entityId))
                    {
                        _logger.Error(string.Format("Could not parse entity id: {0}. The value is not a valid integer.",
                            Session["EntityId"]));
                    }
                }

                return entityId;
            }
        }

        private string AttachmentName
        {
            get { return txtName.Text; }
        }

        private string Url
        {
            get { return txtURL.Text; }
        }

        private string Description
        {
            get
            {
                // Encoded before storage, so "a<b" is stored as "a&lt;b".
                return HttpUtility.HtmlEncode(txtDescription.Value);
            }
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "AddUrlAttachment.aspx.js", ResolveUrl("~/PCWeb/Attachments/AddUrlAttachment.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

            // A keystroke in either field calls the client-side clearError so a shown error
            // message goes away.
            txtName.Attributes.Add("onKeyDown", "clearError();");
            txtURL.Attributes.Add("onKeyDown", "clearError();");
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txtName.Focus();
            }
        }

        #region Events

        protected void btnOK_Click(object sender, EventArgs e)
        {
            // The button is disabled when an upload starts and re-enabled only when it fails, so a
            // button left disabled by a successful upload ignores further clicks.
            if (!btnOK.Enabled)
            {
                return;
            }

            if (InputIsValid())
            {
                if (EntityId != 0)
                {
                    btnOK.Enabled = false;
                    // The shortcut file is created before the try, and the finally block deletes
                    // it whether the upload succeeded or threw.
                    var urlPath = CreateUrl(AttachmentName, Url);
                    try
                    {
                        UploadUrlAttachment(urlPath);
                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "urlAttachmentCreatedSuccessfully();", true);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(string.Format("Cannot upload URL attachment for Entity id: \"{0}\".\r\nReason:{1}", EntityId, ex.Message));
                        btnOK.Enabled = true;
                        // The exception text is shown as the error message, and focus moves to the
                        // name field.
                        SetControlState(txtName, ex.Message);
                    }
                    finally
                    {
                        DeleteTemporaryUrl(urlPath);
                    }
                }
            }
            else
            {
                _logger.Error(string.Format("No entity with id: \"{0}\" found.", EntityId));
            }
        }

        #endregion

        #region Utility

        private bool InputIsValid()
        {
            var inputIsValid = true;

            // The name is checked first, so when both fields are bad only the name error is shown.
            if (string.IsNullOrEmpty(AttachmentName) || !NameIsValid(AttachmentName))
            {
                var errorMessage = GetGlobalResourceObject("JSResource", "AddURLAttachments_InvalidName");
                if (errorMessage != null)
                {
                    SetControlState(txtName, errorMessage.ToString());
                }

                inputIsValid = false;
            }
            else if (string.IsNullOrEmpty(Url) || !UrlIsValid(Url))
            {
                var errorMessage = GetGlobalResourceObject("JSResource", "AddURLAttachments_InvalidUrl");
                if (errorMessage != null)
                {
                    SetControlState(txtURL, errorMessage.ToString());
                }

                inputIsValid = false;
            }

            return inputIsValid;
        }

        private bool UrlIsValid(string url)
        {
            // IsMatch succeeds if any part of the input fits the pattern. For example, "see
            // example.com" passes because "example.com" matches.
            var rx =
                new Regex(@"((http|ftp|https):\/\/)?[-a-zA-Z0-9@:%._+~#=]{2,256}\.[a-z]{2,6}\b([-a-zA-Z0-9@:%_+.~#?&=]*)");

            return rx.IsMatch(url);
        }

        private void SetControlState(TextBox textBox, string message)
        {
            lblErrorMessage.Text = message;
            // Clearing the inline display value makes the error image visible.
            imgError.Style["display"] = "";
            textBox.Focus();
        }

        private void UploadUrlAttachment(string path)
        {
            var au = BLRegistry.Resolve<IAttachment>();
            // Falls back to the raw URL when the encoded description is empty.
            au.Description = string.IsNullOrEmpty(Description) ? Url : Description;
            au.Name = AttachmentName + UrlExtension;

            // The stream stays open through Upload and the description update, and it is disposed
            // when both finish or throw.
            using (var data = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                au.Data = data;

                var service = BLRegistry.Resolve<IAttachmentBL>();
                service.Upload(EntityId, au);

                // Takes the last item that GetAttachments returns for this entity and the "test"
                // parent type, and writes the description to it.
                var uploadedAttachment = service.GetAttachments(EntityId, PARENT_TYPE).ToList().LastOrDefault();
                if (uploadedAttachment != null)
                {
                    service.UpdateAttachmentDescription(uploadedAttachment.ID, au.Description);
                }
            }
        }

        private string CreateUrl(string fileName, string url)
        {
            // The name holds only letters and digits once validated, so "Docs" becomes a file
            // named "Docs.url" in the temp directory.
            var path = string.Format(
                Path.GetTempPath() + fileName + UrlExtension);

            // The file has two lines, "[InternetShortcut]" and "URL=" followed by the address.
            // ASCII encoding turns any non-ASCII character into '?'.
            var buffer = Encoding.ASCII.GetBytes(@"[InternetShortcut]" + Environment.NewLine + @"URL=" + url);

            // FileMode.OpenOrCreate does not truncate. Without emptying the file first, a longer
            // leftover file would keep its tail after the new bytes.
            if (File.Exists(path))
            {
                File.WriteAllText(path, string.Empty);
            }

            using (var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            {
                file.Write(buffer, 0, buffer.Length);
            }

            return path;
        }

        private void DeleteTemporaryUrl(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    // The error is logged rather than rethrown, so a failed cleanup in the finally
                    // block does not replace the upload result.
                    _logger.Error(string.Format("Could not delete file: \"{0}\".", path), e);
                }
            }
        }

        private bool NameIsValid(string attachmentName)
        {
            // Spaces, dots and hyphens fail this test, so "My Link" is rejected. All returns true
            // for an empty string, which is why InputIsValid also checks IsNullOrEmpty.
            return attachmentName.All(char.IsLetterOrDigit);
        }

        #endregion
    }
}
