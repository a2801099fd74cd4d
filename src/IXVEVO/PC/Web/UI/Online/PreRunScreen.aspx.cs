/*
 * Prepares the screen shown before a run starts. Each id arrives encrypted on the query string, is
 * decrypted through a COM CryptoClass and parsed, then written into hidden fields for the page's
 * script, and the body's onload runs onPreRunScreenLoad. A missing or undecryptable value becomes
 * an empty string, which int.Parse rejects, and the exception is caught and logged.
 */
using System;
using IXVEVO.LT.Logger;
using IXVEVO.LT.Topology.Core.Graph;
using IXVEVO.LT.Topology.IO.Serialization;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.Common;
using yWorks.Canvas.Model;
using yWorks.Drawing;
using yWorks.yFiles.Graph.Web;
using yWorks.yFiles.IO.GraphML.IOHandler;
using IXVEVO.LT.Topology.Core;
using IXVEVO.PC.BL.MonitorSets;
using Topaz.Reporter;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using Validator = Topaz.Reporter.Validator;
using IXVEVO.PC.Common.InteropServices;
using ORCHIDSECURITYLib;
using IXVEVO.PC.Web.UI.Common;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.Web.UI.Online
{
    public partial class PreRunScreen : PageBase
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(PreRunScreen));

        private int _loadTestId;
        private int _runId;
        private int _qcRunId;
        private string _cntrlMachineName;
        private int _topologyId;
        /// <summary>
        /// Declared here rather than in generated code; Page_Load fills them on every request.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidQcRunID;
        protected System.Web.UI.WebControls.HiddenField hidRunID;
        protected System.Web.UI.WebControls.HiddenField hidLoadTestID;
        protected System.Web.UI.WebControls.HiddenField hidTopolgyID;

        protected int RunId 
        { 
            get { return _runId; }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            ExtractRequestQueryStringParams();
            CurrentMaster.Body.Attributes["onload"] = "javascript:onPreRunScreenLoad();";

            // Written even when extraction failed, so any id not parsed shows as 0.
            hidRunID.Value = _runId.ToString();
            hidLoadTestID.Value = _loadTestId.ToString();
            hidTopolgyID.Value = _topologyId.ToString();
            hidQcRunID.Value = _qcRunId.ToString();
        }

        private void ExtractRequestQueryStringParams()
        {
            _logger.Entry("ExtractRequestQueryStringParams");
            _logger.Debug("Request.QueryString=" + Request.QueryString);

            // The COM object is wrapped in a scope that is disposed when the block ends, after all
            // five values are read.
            var cryptoObj = new CryptoClass();
            using (new ComObjectScope(cryptoObj))
            {
                try
                {

                    // Parsed in this order and stopped at the first failure: if runID is missing,
                    // _loadTestId keeps its value while _runId, _qcRunId and _topologyId stay 0
                    // and _cntrlMachineName stays null.
                    _loadTestId = int.Parse(DecryptRequestQueryStringParam(cryptoObj, "loadTestID"));
                    _runId = int.Parse(DecryptRequestQueryStringParam(cryptoObj, "runID"));
                    _qcRunId = int.Parse(DecryptRequestQueryStringParam(cryptoObj, "qcRunId"));
                    // Kept as text, so an empty result does not throw here.
                    _cntrlMachineName = DecryptRequestQueryStringParam(cryptoObj, "cntrlMachineName");
                    _topologyId = int.Parse(DecryptRequestQueryStringParam(cryptoObj, "topologyId"));
                }
                catch (Exception ex)
                {
                    _logger.Error("Exception!", ex);
                }
            }
            _logger.Exit("ExtractRequestQueryStringParams");
        }

        /// <summary>
        /// Returns the decrypted value, or an empty string when the parameter is missing or Decrypt
        /// throws; both cases are logged, not thrown.
        /// </summary>
        private string DecryptRequestQueryStringParam(Crypto crypto, string paramName)
        {
            _logger.Entry("DecryptRequestQueryStringParam");
            _logger.Debug("paramName=" + paramName);

            string paramValue = string.Empty;

            string value = Request.QueryString[paramName];
            if (string.IsNullOrEmpty(value))
            {
                _logger.Error("Parameter " + paramName + " not on query string!");
            }
            else
            {
                try
                {
                    _logger.Debug(paramName + " Before Decrypt=" + value);
                    paramValue = crypto.Decrypt(value);
                    _logger.Debug(paramName + "After Decrypt=" + paramValue);
                }
                catch (Exception ex)
                {
                    _logger.Error("Exception on decrypting " + paramName + "! paramValue=" + value, ex);
                }
            }
            _logger.Exit("DecryptRequestQueryStringParam");

            return paramValue;
        }
    }
}
