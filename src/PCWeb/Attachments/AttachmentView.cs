/*
 * Holds the display fields of one attachment and turns a byte count into short text with one
 * decimal and a unit.
 */
using IXVEVO.PC.BL;
using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public class AttachmentView
    {
        public string Description { get; set; }
        public long FileSizeInBytes { get; set; }
        public int Id { get; set; }
        public DateTime LastModified { get; set; }
        public string Name { get; set; }
        public string Size { get; set; }

        private static readonly string[] UnitsOfMeasurement = { "bytes", "KB", "MB", "GB"};

        public string ToUserFriendlySize(long fileSize)
        {
            if (fileSize == 0)
            {
                return "0 bytes";
            }

            var byteDevider = 1024;
            int unitIndex = 0;
            decimal computedSize = (decimal)fileSize;
            // Divides by 1024 while the value, rounded to one decimal, is 1000 or more, so the
            // shown number stays below 1000: 1536 gives "1.5 KB", and 1000 gives "1.0 KB".
            while (Math.Round(computedSize, 1) >= 1000)
            {
                computedSize = computedSize / byteDevider;
                unitIndex++;
            }

            return String.Format("{0:0.0} {1}", computedSize, UnitsOfMeasurement[unitIndex]);
        }
    }
}
