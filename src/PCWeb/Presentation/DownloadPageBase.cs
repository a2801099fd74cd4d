using System;
using System.IO;
using System.Text;
using System.Web;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
    /// <summary>
    /// base class for all the pages that has a download file functionality.
    /// </summary>
    public class DownloadPageBase : PageBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (DownloadPageBase));

        /// <summary>
        /// Download selected file or error message if file doesn't exist
        /// </summary>
        /// <param name="archiveName"></param>
        /// <param name="archiveFile"></param>
        protected void DownloadFileToClient(string archiveName, string archiveFile)
        {
            // Nothing is written to the response when the file is missing; the caller only gets
            // the logged error.
            FileInfo fileInfo = new FileInfo(archiveFile);
            if (fileInfo.Exists)
            {
                // Clearing the buffer and headers first keeps any already rendered page markup out
                // of the zip stream.
                Response.Clear();
                Response.ClearHeaders();
                Response.CacheControl = CacheControlType;
                // With buffering off the file is streamed as it is read instead of being held in
                // memory.
                Response.BufferOutput = false;
                Response.ContentType = "application/zip";
                // The name is percent-encoded so non-ASCII or quote characters cannot break the
                // quoted header value.
                Response.AddHeader("content-disposition", "attachment; filename=\"" + ToHexString(archiveName) + "\"");
                Response.AddHeader("content-Length", fileInfo.Length.ToString());
                Response.WriteFile(fileInfo.FullName);
                // SuppressContent keeps the rest of the page from rendering into the download and
                // CompleteRequest ends it without throwing the abort that Response.End raises.
                Response.SuppressContent = true;
                this.Context.ApplicationInstance.CompleteRequest();
            }
            else
            {
                _logger.Error(string.Format("File {0} not found", archiveFile));
            }
        }

        /// <summary>
        /// turns a string into a url string where the non ASCII and certain special characters are encoded as hex
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        protected static string ToHexString(string s)
        {
            char[] chars = s.ToCharArray();
            var builder = new StringBuilder();
            for (var index = 0; index < chars.Length; index++)
            {
                bool needToEncode = NeedToEncode(chars[index]);
                if (needToEncode)
                {
                    string encodedString = ToHexString(chars[index]);
                    builder.Append(encodedString);
                }
                else
                {
                    builder.Append(chars[index]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Checks if the characters should be encoded as hex values according to Url encoding rules
        /// </summary>
        /// <param name="chr"></param>
        /// <returns></returns>
        private static bool NeedToEncode(char chr)
        {
            string reservedChars = "$-_.+!*'(),@=&";

            // Anything above 127 is always encoded, even letters, since char.IsLetterOrDigit would
            // otherwise let them through raw.
            if (chr > 127)
                return true;
            // Letters, digits and these marks stay as they are; spaces, quotes and slashes fall
            // through and are encoded.
            if (char.IsLetterOrDigit(chr) || reservedChars.IndexOf(chr) >= 0)
                return false;

            return true;
        }

        private static string ToHexString(char chr)
        {
            UTF8Encoding utf8 = new UTF8Encoding();
            // A character becomes one to three UTF-8 bytes, each written as its own %xx group.
            byte[] encodedBytes = utf8.GetBytes(chr.ToString());
            var builder = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // Hex digits come out lower case and without padding, so a byte below 0x10 gives a
                // single digit, e.g. 0x0A becomes "%a".
                builder.AppendFormat("%{0}", Convert.ToString(encodedBytes[i], 16));
            }
            return builder.ToString();
        }
    }
}
