/*
 * Upload result extended with a success flag and a user message.
 */
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public class AsyncScriptUploadResult : AsyncUploadResult
    {
        public bool UploadedSeccessfully { get; set; }

        public string UploadedMessage { get; set; }
    }
}
