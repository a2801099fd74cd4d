/*
 * Extension methods that convert between business attachment entities, grid view models and
 * uploaded HTTP files. New entities are always obtained from BLRegistry instead of being
 * constructed directly.
 */
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tests;
using System;
using System.IO;
using System.Web;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public static class AttachmentsUtility
    {
        public static AttachmentView ToAttachmentView(this IAttachment attachment)
        {
            var attachmentView = new AttachmentView
            {
                Name = attachment.Name,
                Id = attachment.ID,
                Description = attachment.Description,
                LastModified = Convert.ToDateTime(attachment.LastModified)
            };
            // The display size is computed from the byte count through the view's own
            // ToUserFriendlySize.
            attachmentView.Size = attachmentView.ToUserFriendlySize(Convert.ToInt64(attachment.FileSize));

            return attachmentView;
        }

        /// <summary>
        /// Copies only description, size and date. The name and ID are left as the resolved entity
        /// has them.
        /// </summary>
        public static IAttachment ToAttachmentEntity(this AttachmentView attachment)
        {
			IAttachment attachmentEntity = BLRegistry.Resolve<IAttachment>();
            attachmentEntity.Description = attachment.Description;
            attachmentEntity.FileSize = attachment.FileSizeInBytes;
            attachmentEntity.LastModified = attachment.LastModified;

            return attachmentEntity;
        }

        public static IAttachment ToAttachmentEntity(this HttpPostedFile attachment)
        {           
			IAttachment attachmentEntity = BLRegistry.Resolve<IAttachment>();
            attachmentEntity.Name = ProcessFileName(attachment.FileName);
            // The entity holds the request's own input stream, so the upload has to read it while
            // the request is still alive.
            attachmentEntity.Data = attachment.InputStream;

            return attachmentEntity;
        }

        private static string ProcessFileName(string attachmentFileName)
        {
            // Keeps only the final path segment. For example, a client-sent "C:\docs\a.txt"
            // becomes "a.txt".
            return Path.GetFileName(attachmentFileName);
        }
    }
}
