/*
 * Code-behind for a page that exposes query-string values as properties. Page_Load does nothing.
 * Each getter reads its value from the current request, with no caching. When the value is missing
 * or empty, the getter logs an error through the shared logger and returns a fallback instead of
 * throwing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.LT.Log;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.Resources
{
    public partial class OfwConfigFrm : System.Web.UI.Page
    {
        /// <summary>
        /// Static, so one logger instance serves every request to this page.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OfwConfigFrm));

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }


        #endregion

        public string HostName
        {
            get
            {
                // Each read of the property hits the query string again, so a missing value is
                // logged once per access.
                string configValue = Request.QueryString["name"];
                if (!String.IsNullOrEmpty(configValue))
                    return configValue;

                _logger.Error("HostName is null");
                return string.Empty;
            }
        }

        public string HostLogicName
        {
            get
            {
                string configValue = Request.QueryString["lname"];
                if (!String.IsNullOrEmpty(configValue))
                    return configValue;

                _logger.Error("HostLogicName is null");
                return string.Empty;
            }
        }

        public string MIListener
        {
            get
            {
                string configValue = Request.QueryString["mi"];
                if (!String.IsNullOrEmpty(configValue))
                    return configValue;

                _logger.Error("MIListener is null");
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing value gives -1, which callers can tell apart from any real timeout.
        /// </summary>
        public int PoolingTimeOut
        {
            get 
            {
                string configValue = Request.QueryString["time"];
                if (!String.IsNullOrEmpty(configValue))
                    return Convert.ToInt32(configValue);

                _logger.Error("PoolingTimeOut is null");
                return -1;
            }
        }

    }
}
