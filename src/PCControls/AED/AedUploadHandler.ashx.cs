/*
 * Accepts the first uploaded file, decodes it as UTF-8 and parses it as XML with no resolver, so
 * no external resources are loaded. Only the document element is copied into a new document, which
 * drops DOCTYPE and other top-level nodes. Json.NET turns that document into JSON, which is
 * returned as text/plain.
 */
using System;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using IXVEVO.LT.Logger;
using Newtonsoft.Json;

namespace IXVEVO.PC.Web.UI.UserSite.PCControls.AED
{
    /// <summary>
    /// Summary description for AedUploadHandler
    /// </summary>
    public class AedUploadHandler : IHttpHandler, IRequiresSessionState
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AedUploadHandler));

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            _logger.Entry("ProcessRequest");

            string result;
            try
            {
                // When no file is posted, Files[0] throws and the catch below handles it.
                HttpPostedFile file = context.Request.Files[0];
                int fileSize = file.ContentLength;

                // The buffer is sized from the posted ContentLength.
                byte[] buffer = new byte[fileSize];
                file.InputStream.Read(buffer, 0, fileSize);

                string input = Encoding.UTF8.GetString(buffer);
                var xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.LoadXml(input);

                //get document element, that will ignore all xml DOCTYPE entries
                XmlDocument doc = new XmlDocument();
                // The deep import copies the whole element tree into the new document.
                XmlNode newNode = doc.ImportNode(xDoc.DocumentElement, true);
                doc.AppendChild(newNode);
                result = JsonConvert.SerializeXmlNode(doc);

                context.Response.ContentType = "text/plain";
                context.Response.BufferOutput = false;
                context.Response.StatusCode = 200;
                context.Response.Write(result);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed handling xml: " + ex.Message, ex);
                // The status code is not changed here, so callers recognize a failure by the
                // "Error: " prefix in the body.
                context.Response.Write("Error: " + ex.Message);
            }
            finally
            {
                _logger.Exit("ProcessRequest");
            }
        }

        private static void ReturnError(HttpContext context)
        {
            context.Response.ClearHeaders();
            context.Response.ClearContent();
            context.Response.StatusCode = 404;

            context.Response.Write("DataSet was not found.");
        }

    }
}
