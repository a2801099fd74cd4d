// Stand-in for the server's attachments of tests: the files' contents and descriptions kept in memory (Seed/dialogs.json "Attachments"), and the site parameters that limit uploads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class AttachmentRecord
    {
        public int Id { get; set; }
        public int EntityId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>The file's text (the seed's) or, for uploads, its bytes.</summary>
        public string Content { get; set; }
        public byte[] Bytes { get; set; }
        public DateTime LastModified { get; set; }

        public byte[] Data
        {
            get { return Bytes ?? Encoding.UTF8.GetBytes(Content ?? ""); }
        }
    }

    public partial class DialogsSeed
    {
        public List<AttachmentRecord> Attachments = new List<AttachmentRecord>();
        public Dictionary<string, string> SiteParameters = new Dictionary<string, string>();
    }
}

namespace IXVEVO.PC.BL.Api
{
    public partial interface IAttachment
    {
        int ID { get; }
        string Name { get; set; }
        string Description { get; set; }
        DateTime? LastModified { get; set; }
        long? FileSize { get; set; }
        Stream Data { get; set; }
    }

    public partial class Attachment : IAttachment
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime? LastModified { get; set; }
        public long? FileSize { get; set; }
        public Stream Data { get; set; }

        internal static IAttachment From(AttachmentRecord record, bool withData)
        {
            var data = record.Data;
            return new Attachment
            {
                ID = record.Id, Name = record.Name, Description = record.Description, LastModified = record.LastModified,
                FileSize = data.Length, Data = withData ? new MemoryStream(data, false) : null
            };
        }
    }

    public partial interface IAttachmentBL
    {
        /// <summary>The attachments of the entity (parentType "test"), oldest first.</summary>
        IEnumerable<IAttachment> GetAttachments(int entityId, string parentType);
        /// <summary>Stores the attachment's data under the entity; throws when the entity has a file of that name.</summary>
        void Upload(int entityId, IAttachment attachment);
        void DeleteAttachmentEntity(int attachmentId);
        void UpdateAttachmentDescription(int attachmentId, string description);
    }

    public partial class AttachmentBL : IAttachmentBL
    {
        public IEnumerable<IAttachment> GetAttachments(int entityId, string parentType)
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Attachments.Where(a => a.EntityId == entityId).OrderBy(a => a.Id).Select(a => Attachment.From(a, false)).ToList();
        }

        public void Upload(int entityId, IAttachment attachment)
        {
            var buffer = new MemoryStream();
            attachment.Data.CopyTo(buffer);
            lock (StandInData.Sync)
            {
                if (DialogsData.FindTest(entityId) == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", entityId));
                if (DialogsData.Data.Attachments.Any(a => a.EntityId == entityId && string.Equals(a.Name, attachment.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("The test already has an attachment named {0}.", attachment.Name));
                DialogsData.Data.Attachments.Add(new AttachmentRecord
                {
                    Id = StandInData.NewId(), EntityId = entityId, Name = attachment.Name, Description = attachment.Description, Bytes = buffer.ToArray(), LastModified = DateTime.Now
                });
            }
        }

        public void DeleteAttachmentEntity(int attachmentId)
        {
            lock (StandInData.Sync)
                if (DialogsData.Data.Attachments.RemoveAll(a => a.Id == attachmentId) == 0)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Attachment {0} was not found.", attachmentId));
        }

        public void UpdateAttachmentDescription(int attachmentId, string description)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Attachments.FirstOrDefault(a => a.Id == attachmentId);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Attachment {0} was not found.", attachmentId));
                record.Description = description;
                record.LastModified = DateTime.Now;
            }
        }
    }
}

namespace IXVEVO.PC.BL.Tests
{
    public partial interface ITestBL
    {
        /// <summary>The test's attachment with its data.</summary>
        IAttachment DownloadAttachment(int testId, int attachmentId);
    }

    public partial class TestBL
    {
        public IAttachment DownloadAttachment(int testId, int attachmentId)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Attachments.FirstOrDefault(a => a.Id == attachmentId && a.EntityId == testId);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Test {0} has no attachment {1}.", testId, attachmentId));
                return Attachment.From(record, true);
            }
        }
    }
}

namespace IXVEVO.PC.BL.Server
{
    public partial interface IServerBL
    {
        /// <summary>The site parameter's value, or null.</summary>
        string GetSiteParameter(string name);
    }

    public partial class ServerBL
    {
        public string GetSiteParameter(string name)
        {
            string value;
            lock (StandInData.Sync)
                return DialogsData.Data.SiteParameters.TryGetValue(name, out value) ? value : null;
        }
    }
}
