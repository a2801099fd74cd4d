/*
 * Serves a script file with its resource strings translated: every ".axd" is removed from the
 * request path (for example, "~/Scripts/app.js.axd" becomes "~/Scripts/app.js") and the result is
 * mapped to a physical file. If IsClientCached reports the client copy as current, a 304 with no
 * body is returned; otherwise the text is translated with the JSResource resource manager,
 * written, compressed, and given headers and cache settings.
 */
using IXVEVO.PC.Web.UI.UserSite.WebCore;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite
{
    /// <summary>
    /// Summary description for ScriptTranslator.
    /// </summary>
    public class ScriptTranslator : ScriptTranslatorBase
    {
        public override void ProcessRequest(HttpContext context)
        {
            string filePath = context.Request.AppRelativeCurrentExecutionFilePath.Replace(".axd", string.Empty);
            var physicalPath = context.Server.MapPath(filePath);
            if (IsClientCached(physicalPath, context))
            {
                context.Response.StatusCode = 304;
                context.Response.SuppressContent = true;
                return;
            }

            string text = TranslateScript(ReadFile(physicalPath), global::Resources.JSResource.ResourceManager);
            context.Response.Write(text);

            Compress(context);
            SetHeadersAndCache(physicalPath, context);
        }
    }
}
