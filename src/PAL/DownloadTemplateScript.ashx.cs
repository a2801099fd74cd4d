using IXVEVO.LT.Utilities;
using IXVEVO.PC.Trending.Business.Toolbox;
using IXVEVO.PCP.BL.PAL;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Constants;
using System;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.SessionState;


namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    /// <summary>
    /// Session access is needed because the data set id and external session id come from the typed
    /// session.
    /// </summary>
    public class DownloadTemplateScript : IHttpHandler, IRequiresSessionState
    {
        private const string EmptyTemplatePath = "/loadtest/PAL/TemplateScripts";

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest Request = context.Request;
            string id = Request.QueryString["Id"];
            var isFakeScript = false;
            var isSessionlessScript = false;
            if (Request.QueryString["isFakeScript"] != null)
            {
                // Boolean.Parse throws on values other than true or false, so a bad flag fails the
                // request.
                isFakeScript = Boolean.Parse(Request.QueryString["isFakeScript"]);
            }

            if (Request.QueryString["isSessionlessScript"] != null)
            {
                isSessionlessScript = Boolean.Parse(Request.QueryString["isSessionlessScript"]);
            }

            // The data set always comes from the session selection, never from the query string.
            int selectedDataSetId = ((IPALDataSetPresenter)TypedSession.iPCPresenter).SelectedDataSetId;

            string actualScriptName;
            string scriptTemplatesPath = context.Server.MapPath(EmptyTemplatePath); // Only "\LoadTest\PAL" folder content is valid as script template
            string resultPackagePath = null;
            // Id must parse as an integer or int.Parse throws before anything is written to the
            // response.
            resultPackagePath = TypedSession.iPCPresenter.GetPalScenarioPresenter().CreateScriptAndReturnItsLocation(
                TypedSession.ExternalSessionID, scriptTemplatesPath, selectedDataSetId, int.Parse(id), isSessionlessScript, out actualScriptName, true, isFakeScript);

            HttpResponse response = context.Response;
            response.ClearContent();
            response.Clear();
            response.ContentType = "application/zip";
            // The file name is percent-encoded byte by byte as UTF-8, so a name like "a b" becomes
            // "a%20b.usz".
            response.AddHeader("Content-Disposition",
                "attachment; filename=\"" + ToHexString(actualScriptName + ".usz") + "\";");
            response.TransmitFile(resultPackagePath);

            response.Flush();
            // End stops the rest of the pipeline once the file has been sent.
            response.End();
        }

        /// <summary>
        /// Converts to hex string in an encoded form.
        /// </summary>
        /// <param name="s">The input string.</param>
        protected static string ToHexString(string s)
        {
            char[] chars = s.ToCharArray();
            StringBuilder outStr = new StringBuilder();
            for (int i = 0; i < chars.Length; i++)
            {
                if (NeedToEncode(chars[i]))
                {
                    string val = ToHexString(chars[i]);
                    outStr.Append(val);
                }
                else
                {
                    outStr.Append(chars[i]);
                }
            }
            return outStr.ToString();

        }
        /// <summary>
        /// Checks if a char should be encode as hex in the input string.
        /// </summary>
        /// <param name="chr">The char in the input string.</param>
        private static bool NeedToEncode(char chr)
        {
            // Added "-" and "_" and "." and "+" and "!" and "*" and "'" and "," and "@" and "=" and "&" For URL encoding
            string reservedChars = "$-_.+!*'(),@=&";
            // Any non-ASCII char is encoded and expands to its UTF-8 bytes.
            if (chr > 127)
            {
                return true;
            }

            if ((char.IsLetterOrDigit(chr) || reservedChars.IndexOf(chr) >= 0))
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Converts a char to its hex value.
        /// </summary>
        /// <param name="chr">The char we need to encode.</param>
        private static string ToHexString(char chr)
        {
            // This will only work as expected for UTF8
            byte[] encodedValue;
            UTF8Encoding temp = new UTF8Encoding();
            encodedValue = temp.GetBytes(chr.ToString());
            StringBuilder retVal = new StringBuilder();
            for (int i = 0; i < encodedValue.Length; i++)
            {
                // Bytes are written without zero padding, so 0x0A comes out as "%a" rather than
                // "%0a".
                retVal.AppendFormat("%{0}", Convert.ToString(encodedValue[i], 16));
            }
            return retVal.ToString();

        }

        /// <summary>
        /// A new handler instance is used for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }


    }
}
