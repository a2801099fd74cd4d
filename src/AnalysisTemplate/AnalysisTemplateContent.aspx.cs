/*
 * Shows the one file attached to an analysis template in a single-row grid, with a toolbar above
 * it. Page_Load reads resourceId and resourceName from the query string and, unless the action is
 * "view", saves them in a per-session dictionary. It then loads the template through the business
 * layer, sets the title, fills the row list and enables Download only when a row exists. The grid
 * takes its rows from _records through NeedDataSource, so the list must be filled before each
 * rebind. The static UnLock page method has no page instance, so it reads the template id back
 * from the session storage that Page_Load wrote.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.Services.ReportingEx;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

using Newtonsoft.Json;

namespace IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate
{
    /// <summary>
    /// ASP.NET assigns the protected control fields below from the server controls with matching
    /// IDs in the page markup.
    /// </summary>
    public class AnalysisTemplateContent : DownloadPageBase
    {
        /// <summary>
        /// Resource key passed to Translate; the translated text is put in front of the
        /// HTML-encoded template name in the title label.
        /// </summary>
        protected const string LABEL_ANALYSIS_TEMPLATE_CONTENT_TITLE = "LABEL_ANALYSIS_TEMPLATE_CONTENT_TITLE";

        #region logging
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AnalysisTemplateContent));
        #endregion

        /// <summary>
        /// Set in Page_Load from the numeric resourceId. It stays null when the id is absent or the
        /// lookup finds nothing, and is then used only as the title fallback.
        /// </summary>
        protected IResource _resource;

        #region Declaration

        protected UpdatePanel UpdatePaneTitle;
        protected Label LblAnalysisTemplateContentTitle;

        protected UpdatePanel UpdatePanelToolbar;
        protected RadToolBar RadToolbarAnalysisTemplate;
        protected AuthorizationToolBarButton tbrBtnUpload;
        protected AuthorizationToolBarButton tbrBtnDownload;
        protected RadToolBarButton tbrBtnRefresh;
        protected AuthorizationToolBarButton tbrBtnCheckout;
        protected AuthorizationToolBarButton tbrBtnCheckin;
        protected AuthorizationToolBarButton tbrBtnUndoCheckout;

        protected UpdatePanel UpdatePanelTemplateAttachment;
        protected RadGrid RadGridTemplateAttachment;

        /// <summary>
        /// These hidden fields are refilled from the query string on every load; IsReadOnlyMode is
        /// always written as the lowercase text "false".
        /// </summary>
        protected HiddenField HiddenFieldResourceId;

        protected HiddenField HiddenFieldResourceName;

        protected HiddenField HiddenFieldIsReadOnlyMode;

        /// <summary>
        /// Rows for the grid, at most one because a template carries a single file. A new page
        /// instance starts each request with this list empty, so it must be refilled on every load.
        /// </summary>
        private Collection<AnalysisTemplateGridDataSource> _records = new Collection<AnalysisTemplateGridDataSource>();
        protected RadWindowManager AnalysisTemplateWindowManager;
        /// <summary>
        /// Field names that match the properties of AnalysisTemplateGridDataSource.
        /// </summary>
        protected struct FileStorageInfoRecordType
        {
            public static string RecordTypeName          = "Name";
            public static string RecordTypeFileSize      = "FileSize";
            public static string RecordTypeUploadedBy    = "UploadedBy";
            public static string RecordTypeUploadedDate  = "UploadedDate";
        }

        /// <summary>
        /// One grid row: the file details copied from the template plus the template id as ID.
        /// </summary>
        private class AnalysisTemplateGridDataSource : IAnalysisTemplateFileInfo
        {
            /// <summary>
            /// Values are copied, so later changes to fileInfo do not reach the row; fileInfo must
            /// not be null, which the caller checks.
            /// </summary>
            public AnalysisTemplateGridDataSource(IAnalysisTemplateFileInfo fileInfo , int id)
            {
                FileSize     = fileInfo.FileSize;
                Name         = fileInfo.Name;
                UploadedBy   = fileInfo.UploadedBy;
                UploadedDate = fileInfo.UploadedDate;
                ID           = id; 
            }
            public string FileSize
            {
                get;
                set;
            }

            public string Name
            {
                get;
                set;
            }

            public string UploadedBy
            {
                get;
                set;
            }

            public string UploadedDate
            {
                get;
                set;
            }

            public int ID
            {
                get;
                set;
            }

        }
        #endregion
        #region Event Handler

        protected void Page_Load(object sender, EventArgs e)
        {
            // Keep session alive for this page
            EnableSessionKeepAlive();

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid), Skins.Office2007);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow), Skins.Office2007);

            // In view mode the session values from an earlier request are left as they were, and
            // the toolbar skin is not registered.
            if (!IsViewMode)
            {
                // SetSessionParam removes the key when the value is empty, so an edit or runtime
                // request without resourceId drops any stale id.
                AnalysisTemplateSessionStorage.SetSessionParam(Session, "resourceId", Request["resourceId"]);
                AnalysisTemplateSessionStorage.SetSessionParam(Session, "resourceName", Request["resourceName"]);
                TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar), Skins.Office2007);
            }

            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "AnalysisTemplateContent.aspx.js", ResolveUrl("~/AnalysisTemplate/AnalysisTemplateContent.aspx.js"));

            this.HiddenFieldResourceName.Value = Request["resourceName"];
            this.HiddenFieldResourceId.Value = Request["resourceId"];
            this.HiddenFieldIsReadOnlyMode.Value = false.ToString().ToLower();

            if (!string.IsNullOrEmpty(Request["resourceId"]))
            {
                // A non-numeric resourceId throws FormatException here, outside any try block, so
                // the request fails.
                var id = Convert.ToInt32(Request["resourceId"]);
                IAnalysisTemplateBL _analysisTemplateBL = BLRegistry.Resolve<IAnalysisTemplateBL>();
                _resource = _analysisTemplateBL.Get(id);
            }

            // A missing template is only logged; the page still renders.
            if (_resource == null)
            {
                var message = string.Format("Failed to locate resource from request ID key '{0}'", Request["resourceId"]);
                _logger.Error(message);
            }
            // The query-string name wins over the stored name; both are HTML-encoded so they show
            // as text.
            if (!string.IsNullOrEmpty(Request["resourceName"]))
            {
                LblAnalysisTemplateContentTitle.Text = Translate(LABEL_ANALYSIS_TEMPLATE_CONTENT_TITLE) + HttpUtility.HtmlEncode(Request["resourceName"]);
            }
            else if (_resource != null)
            {
                LblAnalysisTemplateContentTitle.Text = Translate(LABEL_ANALYSIS_TEMPLATE_CONTENT_TITLE) + HttpUtility.HtmlEncode(_resource.Name);
            }
            // Must run before SetToolBarState, which reads _records to decide whether Download is
            // enabled.
            FillTemplateAttachmentGridData();

            SetToolBarState();
        }

        /// <summary>
        /// Sets the toolbar icons and enables Download only when the grid has a row.
        /// </summary>
        private void SetToolBarState()
        {
            tbrBtnUpload.ImageUrl = ConstImages.Upload;
            tbrBtnDownload.ImageUrl = ConstImages.Download;
            tbrBtnRefresh.ImageUrl = ConstImages.Refresh;
            tbrBtnCheckout.ImageUrl = ConstImages.CHECK_OUT;
            tbrBtnCheckin.ImageUrl = ConstImages.CHECK_IN;
            tbrBtnUndoCheckout.ImageUrl = ConstImages.UNDO_CHECK_OUT;
            tbrBtnDownload.Enabled = _records != null && _records.Any();
        }

        protected bool IsViewMode
        {
            get 
            {
                // The third argument makes the match case-insensitive, so "VIEW" counts. A missing
                // action compares null with "view", which gives a non-zero result, so the property
                // is false.
                return	string.Compare(this.Request["action"], "view", true) == 0; 
            }
        }

        protected bool IsRuntimeMode
        {
            get
            {
                return string.Compare(this.Request["action"], "runtime", true) == 0;
            }
        }

        protected bool IsEditMode
        {
            get
            {
                return string.Compare(this.Request["action"], "edit", true) == 0;
            }
        }

        protected bool IsLockingAllowed
        {
            get
            {
                // Locking is allowed in every mode except runtime, including when no action is
                // given.
                return !IsRuntimeMode;
            }
        }

        /// <summary>
        /// Hooks PreRender only for data rows; header, footer and pager items are skipped.
        /// </summary>
        protected void RadGridTemplateAttachment_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                ((GridDataItem)e.Item).PreRender += new EventHandler(this.RadGridTemplateAttachment_ItemPreRender);
            }
        }

        private void RadGridTemplateAttachment_ItemPreRender(object sender, EventArgs e)
        {
            
        }

        protected void RadToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            _logger.Entry("RadToolbar_ButtonClick");

            try
            {
                string commandName = string.Empty;

                // Items that are not buttons leave commandName empty, which matches no case.
                if (e.Item is RadToolBarButton)
                {
                    commandName = (e.Item as RadToolBarButton).CommandName;
                }

                _logger.Debug(string.Format("ButtonClick. Command: {0}", commandName));

                // Only "refresh" does server work here: it reloads the row list and rebinds the
                // grid.
                switch (commandName)
                {
                    case "download":
                        break;

                    case "refresh":
                        {
                            FillTemplateAttachmentGridData();
                        }
                        break;

                    case "UndoCheckOut":
                        break;
                }
                _logger.Exit("RadToolbar_ButtonClick");
            }
            catch (Exception ex)
            {
                _logger.Error("RadToolbar_ButtonClick: Fail to execute button click", ex);
            }
        }
        #endregion

        #region protected function

        /// <summary>
        /// A static page method runs without a page instance, so the id comes from session storage.
        /// If no id was stored, GetSessionParam returns null, Convert.ToInt32 turns that into 0,
        /// and UnLock(0) is called.
        /// </summary>
        [System.Web.Services.WebMethodAttribute]
        public static void UnLock()
        {
            var id = Convert.ToInt32(AnalysisTemplateSessionStorage.GetSessionParam(HttpContext.Current.Session, "resourceId"));
            IAnalysisTemplateBL _analysisTemplateBL = BLRegistry.Resolve<IAnalysisTemplateBL>();
            _analysisTemplateBL.UnLock(id);
        }

        /// <summary>
        /// Serializes with JavaScriptSerializer, not the Newtonsoft serializer imported above.
        /// </summary>
        protected static string ToJSON(object obj)
        {
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return serializer.Serialize(obj);

        }
        protected void FillTemplateAttachmentGridData()
        {
            // Cleared first so that a refresh replaces the row rather than adding a duplicate.
            _records.Clear();
            try
            {
                var requestId = Request["resourceId"];
                // The request id wins and session storage is the fallback. For example,
                // "resourceId=42" in the query gives 42; with no query value and "42" in the
                // session it is also 42; with neither it is 0.
                var id = Convert.ToInt32(!string.IsNullOrEmpty(requestId) ? requestId : AnalysisTemplateSessionStorage.GetSessionParam(HttpContext.Current.Session, "resourceId"));

                IAnalysisTemplateBL _analysisTemplateBL = BLRegistry.Resolve<IAnalysisTemplateBL>();
                // If Get returns null, reading AnalysisTemplateFileInfo throws before Rebind. The
                // catch below logs it and the grid is not rebound.
                var fileInfo = _analysisTemplateBL.Get(id).AnalysisTemplateFileInfo;
                if (fileInfo != null)
                {
                    var dataSource = new AnalysisTemplateGridDataSource(fileInfo, id);
                    _records.Add(dataSource);
                    // The file name becomes the Download button's command argument.
                    tbrBtnDownload.CommandArgument = fileInfo.Name;
                }

                // Rebind makes the grid raise NeedDataSource, which hands it the refilled
                // _records.
                RadGridTemplateAttachment.Rebind();
            }
            catch(Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }
        #endregion

        #region Grid events

        /// <summary>
        /// Supplies the list that FillTemplateAttachmentGridData built; an empty list gives an
        /// empty grid.
        /// </summary>
        protected void RadGridTemplateAttachment_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            RadGridTemplateAttachment.DataSource = _records;
        }

        #endregion 
    }

    /// <summary>
    /// Keeps string values in one Dictionary stored under a single session key, so
    /// ClearSessionParams can drop them all at once.
    /// </summary>
    public class AnalysisTemplateSessionStorage
    {
        private const string STORAGE_KEY = "ATSessionStorage";

        /// <summary>
        /// Get an instance of multi purpose session storage dictionary.
        /// </summary>
        /// <returns>Dictionary.</returns>
        protected static Dictionary<string, string> GetMPSessionStorage(HttpSessionState session)
        {
            // Any value of another type under the key is discarded and replaced by an empty
            // dictionary.
            if (session[STORAGE_KEY] == null || session[STORAGE_KEY].GetType() != typeof(Dictionary<string, string>))
            {
                session[STORAGE_KEY] = new Dictionary<string, string>();
            }

            return session[STORAGE_KEY] as Dictionary<string, string>;
        }

        /// <summary>
        /// Sets the value of a session variable.
        /// </summary>
        /// <param name="paramName">The session variable name.</param>
        /// <param name="paramValue">Key value for the session storage.</param>
        public static void SetSessionParam(HttpSessionState session, string paramName, string paramValue)
        {
            // An empty or null value removes the entry instead of storing it.
            if (!string.IsNullOrEmpty(paramValue))
            {
                GetMPSessionStorage(session)[paramName] = paramValue;
                return;
            }

            // Skips creating an empty dictionary just to remove a key from it.
            if (session[STORAGE_KEY] != null)
            {
                RemoveSessionParam(session, paramName);
            }
        }

        /// <summary>
        /// Gets the value of a session variable.
        /// </summary>
        /// <param name="paramName">The session variable name.</param>
        /// <returns>Value of the session variable.</returns>
        public static string GetSessionParam(HttpSessionState session, string paramName)
        {
            // Even a read creates the dictionary in the session if none exists yet.
            if (GetMPSessionStorage(session).ContainsKey(paramName))
            {
                return GetMPSessionStorage(session)[paramName];
            }

            return null;
        }

        /// <summary>
        /// Gets the value of the request variable and sets it to session MP storage.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="paramNames">The session variable names.</param>
        public static void SetSessionParamsFromRequest(HttpSessionState session, HttpRequest request, params string[] paramNames)
        {
            for (int i = 0; i < paramNames.Length; i++)
            {
                SetSessionParamFromRequest(session, request, paramNames[i]);
            }
        }

        /// <summary>
        /// Gets the value of the request variable and sets it to session MP storage.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="paramName">The session variable name.</param>
        public static void SetSessionParamFromRequest(HttpSessionState session, HttpRequest request, string paramName)
        {
            // An empty request value leaves the stored value untouched, unlike SetSessionParam,
            // which would remove it.
            if (!string.IsNullOrEmpty(request[paramName]))
            {
                SetSessionParam(session, paramName, request[paramName]);
            }
        }

        /// <summary>
        /// Removes the session parameter.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        public static void RemoveSessionParam(HttpSessionState session, string paramName)
        {
            if (GetMPSessionStorage(session).ContainsKey(paramName))
            {
                GetMPSessionStorage(session).Remove(paramName);
            }
        }

        /// <summary>
        /// Removes all sessions vars.
        /// </summary>
        public static void ClearSessionParams(HttpSessionState session)
        {
            // The next call to any accessor recreates an empty dictionary.
            session.Remove(STORAGE_KEY);
        }

        public static IEnumerable<string> GetSessionParamKeys(HttpSessionState session)
        {
            // Returns a copy of the keys, so callers may change the storage while iterating over
            // the result.
            return new List<string>(GetMPSessionStorage(session).Keys);
        }
    }
}
