/*
 * Streams a stored document to the browser for the path given in the query string. DocsManager
 * resolves the path first to a data row, which gives the file name and MIME type, and then to the
 * raw bytes. Both must be found before anything is written. DocsManager is built lazily with the
 * session's external id, which is why the handler asks for session state.
 */
using IXVEVO.PC.Web.UI.ContentProvider;
using System;
using System.Data;
using System.IO;
using System.Web;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class FileBrowserContentHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        private HttpContext Context { get; set; }

        private DocsManager _docsManager;
        private DocsManager DocsManager
        {
            get
            {
                // Created once per handler instance. IsReusable is false, so each request gets a
                // new instance and so a new manager.
                if (_docsManager == null)
                {
                    _docsManager = new DocsManager();
                    _docsManager.SessionID = TypedSession.ExternalSessionID;
                }

                return _docsManager;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            this.Context = context;
            // A missing path, an unknown item or null content all end the request with nothing
            // written.
            if (context.Request.QueryString["path"] == null) return;
            // get requested url and decodes it
            string url = this.Context.Server.UrlDecode(this.Context.Request.QueryString["path"]);
            // resolve file
            DataRow aItemRow = DocsManager.GetItemRow(url);

            if (aItemRow == null) return;

            byte[] content = DocsManager.GetContent(url);

            if (content == null) return;
            // write content to response stream
            WriteFile(content, aItemRow["Name"].ToString(), aItemRow["MimeType"].ToString(), context.Response);
        }

        private void WriteFile(byte[] content, string fileName, string contentType, HttpResponse response)
        {
            // write content to the response stream
            response.Buffer = true;
            // Buffering and clearing drop any output already queued, so only the file bytes reach
            // the client.
            response.Clear();
            // set response header
            response.ContentType = contentType;
            // attach headers for download mode (no extensions is needed)
            string ext = Path.GetExtension(fileName);
            // The comparison is exact, so an upper-case extension such as ".HTML" takes the
            // attachment branch.
            if ((ext != ".htm") && (ext != ".html") && (ext != ".xml"))
            {
                response.AddHeader("content-disposition",
                   "attachment; filename=\"" + fileName + "\"");
            }
            else
            {
                // documents shown inline are rendered in a sandbox without script or same-origin access
                response.AddHeader("Content-Security-Policy", "sandbox");
            }
            response.AddHeader("X-Content-Type-Options", "nosniff");
            response.BinaryWrite(content);
            response.Flush();
            // End stops request processing here, so no other output can follow the file.
            response.End();
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
