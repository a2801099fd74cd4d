/*
 * Declares an empty configuration type with only a public parameterless constructor.
 */
using System.Xml.Serialization;

namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public class AsyncScriptUploadConfiguration
    {
        public AsyncScriptUploadConfiguration()
        {
        }
    }
}
