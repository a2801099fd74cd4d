/*
 * Drives the load-test diagnostics settings page, which has an enable checkbox, a percent box and
 * a grid with one row per diagnostics kind. Page_Load refreshes the translated strings on every
 * request. On the first request only, it copies the load test's diagnostics state into the
 * controls and hidden fields, then calls Update. Update empties the grid's data source and rebinds
 * it, so NeedDataSource rebuilds the rows. Each bound row goes to a setter chosen by its record
 * type, which sets the row's checkbox and configure button. Checkbox and percent changes are
 * written straight back to the load test object.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using Resources = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Diagnostics : ManageLoadTestBase
    {
        #region Fields

        /// <summary>
        /// These strings are static, so they are shared by every request; each request that
        /// reaches InitializeLocalResources translates them again in its own culture.
        /// </summary>
        private static string _serverConfigWarning;
        /// <summary>
        /// Handed to mediator rows as the tooltip shown when the mediator is not set.
        /// </summary>
        private static string _mediatorConfigWarning;
        /// <summary>
        /// Shown in lblTitle on the first request only.
        /// </summary>
        private static string _diagnosticsTitle;
        /// <summary>
        /// Image that web page rows put on their configure button, which never works for those
        /// rows.
        /// </summary>
        private const string BLANK_IMG = "~/Images/blank.png";
        /// <summary>
        /// Compared with LoadTestObject.ActiveTab to decide whether the page checks the server and
        /// renders at all.
        /// </summary>
        private const string DIAGNOSTICS_TAB_NAME = "diagnostics";

        /// <summary>
        /// Rebuilt from scratch each time the grid raises NeedDataSource, then used as the grid's
        /// data source.
        /// </summary>
        private System.Collections.ObjectModel.Collection<DiagnosticsGridRecord> _records = null;

        /// <summary>
        /// These values must match the record type strings passed to CreateRecord.
        /// GetItemErrorState and GridItemSetterFactory switch on them, and a type that matches none
        /// gets no error state and no setter.
        /// </summary>
        protected struct DiagnosticsGridRecordType
        {
            public const string RECORD_TYPE_SERVER = "Diagnostics Server";
            public const string RECORD_TYPE_MEDIATOR = "Diagnostics Mediator";
            public const string RECORD_TYPE_WEB = "Web Page Diagnostics";
        }

        #region RecordNames

        /// <summary>
        /// Each of these names is translated again on every read, so the grid shows the culture of
        /// the current request.
        /// </summary>
        private string WebPageDiagnosticsRecordName
        {
            get { return Translate("WebPageDiagnosticsRecordName"); }
        }

        private string J2EE_DotNETApplicationDiagnosticsRecordName
        {
            get { return Translate("J2EE_DotNETApplicationDiagnosticsRecordName"); }
        }

        private string SiebelApplicationDiagnosticsRecordName
        {
            get { return Translate("SiebelApplicationDiagnosticsRecordName"); }
        }

        private string SiebelDatabaseDiagnosticsRecordName
        {
            get { return Translate("SiebelDatabaseDiagnosticsRecordName"); }
        }

        private string Oracle11iDiagnosticsRecordName
        {
            get { return Translate("Oracle11iDiagnosticsRecordName"); }
        }

        private string SAPDiagnosticsRecordName
        {
            get { return Translate("SAPDiagnosticsRecordName"); }
        }

        #endregion

        /// <summary>
        /// Text for the Mode column of the web page and mediator rows.
        /// </summary>
        private string ServerOfflineMode
        {
            get { return Translate("ServerOfflineMode"); }
        }
        /// <summary>
        /// Text for the Mode column of the application diagnostics row only.
        /// </summary>
        private string ServerOnlineMode
        {
            get { return Translate("ServerOnlineMode"); }
        }

        /// <summary>
        /// One grid row. RecordID doubles as a DiagnosticsTypes value for GetDiagnosticByType, and
        /// the grid reads RecordID and RecordType as data keys.
        /// </summary>
        protected struct DiagnosticsGridRecord
        {
            public string RecordID { get; set; }
            public string RecordType { get; set; }
            public bool RecordStatus { get; set; }
            public string RecordMode { get; set; }
            public string RecordName { get; set; }
            public string RecordVuserSampling { get; set; }
        }

        #endregion

        #region ViewState Properties

        /// <summary>
        /// Read from the load test object on every access, not kept between requests.
        /// </summary>
        private bool isMediatorDefined
        {
            get { return LoadTestObject.Diagnostics.IsMediatorDefined; }
        }

        /// <summary>
        /// Nullable result; Page_Load treats null the same as false.
        /// </summary>
        private bool? IsProjectHasDiagnosticsServer
        {
            get { return LoadTestObject.IsProjectHasDiagnosticsServer(); }
        }

        #endregion

        #region Event Handler

        protected void Page_Load(object sender, EventArgs e)
        {
            // Adjusts the master page body margins for this page.
            this.CurrentMaster.Body.Style.Add("margin-left", "10px");
            this.CurrentMaster.Body.Style.Add("margin-top", "0px");

            PageHeaderManager.RegisterJavascriptInclude(this, "Diagnostics.aspx.js", ResolveUrl("~/ManageLoadTest/Diagnostics.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "Versioning.js", ResolveUrl("~/ManageLoadTest/Versioning.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadInputControl));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));

            // Runs before the postback check, so the static warning strings are current before any
            // grid binding on this request reads them.
            InitializeLocalResources();

            if (!IsPostBack)
            {
                lblTitle.Text = _diagnosticsTitle;

                // Always reset to "0" on the first request.
                isProbesDefined.Value = "0";

                // Only when the diagnostics tab is active is the server hidden field set.
                // Otherwise it keeps the value from the markup, and GetItemErrorState treats any
                // value but "1" as an error.
                if (LoadTestObject.ActiveTab.Equals(DIAGNOSTICS_TAB_NAME))
                {
                    // A null answer shows the warning just as false does.
                    if (IsProjectHasDiagnosticsServer != null && IsProjectHasDiagnosticsServer.Value)
                    {
                        isDiagnosticsServerDefined.Value = "1";
                        imgWarning.ImageUrl = null;
                        lblWarning.Text = String.Empty;
                    }
                    else
                    {
                        isDiagnosticsServerDefined.Value = "0";
                        imgWarning.ImageUrl = Images.ConstImages.WARNING_IMAGE;
                        lblWarning.Text = Translate("NO_DIAG_SERVER_WARNING");
                    }
                }
                // Stored as "1"/"0" so GetItemErrorState can read it on later postbacks without
                // asking the load test again.
                isMediatorSet.Value = isMediatorDefined ? "1" : "0";

                // A PercentLimit of -1 means no limit has been stored yet. The box and the stored
                // limit then both become 1.
                if (LoadTestObject.Diagnostics.PercentLimit != -1)
                {
                    numDiagnosticsBreakdownPct.Value = LoadTestObject.Diagnostics.PercentLimit;
                }
                else
                {
                    numDiagnosticsBreakdownPct.Value = 1;

                    LoadTestObject.Diagnostics.PercentLimit = 1;
                }

                // Must come before Update, because UpdateEnableState reads the checkbox that
                // InitEnableState sets.
                InitEnableState();

                Update();
            }
        }

        protected override IEnumerable<System.Web.UI.Control> ControlsToDisable { get { return AllControls; } }

        /// <summary>
        /// When another tab is active, nothing at all is written for this page.
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (LoadTestObject.ActiveTab.Equals(DIAGNOSTICS_TAB_NAME)) 
            {
                base.Render(writer);
            }
        }

        /// <summary>
        /// The strings are translated on every call, so each request gets them in its own culture.
        /// </summary>
        private void InitializeLocalResources()
        {
            _serverConfigWarning = Translate("SERVER_CONFIG_WARNING");
            _mediatorConfigWarning = Translate("MEDIATOR_CONFIG_WARNING");
            _diagnosticsTitle = Translate("DIAGNOSTICS_TITLE");

            // The subtitles are set only while empty, so text already on the label is not
            // overwritten.
            if (string.IsNullOrEmpty(lblSubTitle1.Text)) lblSubTitle1.Text = Translate("LBL_SUBTITLE1");
            if (string.IsNullOrEmpty(lblSubTitle2.Text)) lblSubTitle2.Text = Translate("LBL_SUBTITLE2");
        }

        /// <summary>
        /// Used on the first request to copy the stored enable flag into the checkbox and the
        /// percent box.
        /// </summary>
        private void InitEnableState()
        {
            bool isEnable = LoadTestObject.Diagnostics.IsEnable;
            numDiagnosticsBreakdownPct.Enabled = isEnable;
            chbEnableDiagnostics.Checked = isEnable;
        }

        /// <summary>
        /// Used after the first request, where the checkbox, not the stored flag, decides whether
        /// the percent box can be edited.
        /// </summary>
        private void UpdateEnableState()
        {
            bool isEnable = chbEnableDiagnostics.Checked;
            numDiagnosticsBreakdownPct.Enabled = isEnable;
        }

        private void Update()
        {
            UpdateEnableState();
            // Setting DataSource to null before Rebind makes the grid raise NeedDataSource, which
            // rebuilds _records.
            DiagnosticsRadGrid.DataSource = null;
            DiagnosticsRadGrid.Rebind();
            
            // Both update panels are refreshed, so the percent box and the grid redraw together on
            // a partial postback.
            mainUpdatePanel.Update();
            gridUpdatePanel.Update();
        }

        /// <summary>
        /// Every distribution entry gets the same percent from the numeric box, or the stored
        /// PercentLimit if the box is empty.
        /// </summary>
        private void UpdateLoadTestObject()
        {
            bool isEnable = chbEnableDiagnostics.Checked;

            LoadTestObject.Diagnostics.IsEnable = isEnable;

            foreach (IXVEVO.PC.LTOM.Model.DiagnosticsDistribution d in LoadTestObject.Diagnostics.Distribution)
            {
                // The box value is a double and is cast to int, so it is truncated: 12.7 becomes
                // 12.
                d.Distribution = numDiagnosticsBreakdownPct.Value.HasValue ? (int)numDiagnosticsBreakdownPct.Value.Value : LoadTestObject.Diagnostics.PercentLimit;
            }
        }

        private void FillDiagnosticsGridData()
        {
            // Ids run 1 and 2 for the fixed rows and 3 to 6 for the optional ones.
            // GetItemSelectedState and MediatorDataItem depend on these exact ids, so the order of
            // rows must stay in step with them.
            int currentId = 1;
            _records = new System.Collections.ObjectModel.Collection<DiagnosticsGridRecord>()
            {
                CreateRecord(currentId++, WebPageDiagnosticsRecordName, "Web Page Diagnostics", this.ServerOfflineMode,"10"),
                CreateRecord(currentId++, J2EE_DotNETApplicationDiagnosticsRecordName, "Diagnostics Server", this.ServerOnlineMode ,"100"),
            };

            // The four ERP/CRM mediator rows are added only when the app setting is exactly
            // "true". A missing key gives null and adds none.
            if (System.Configuration.ConfigurationManager.AppSettings["DisplayErpCrmOfflineDiagnostics"] == "true")
            {
                _records.Add(CreateRecord(currentId++, SiebelApplicationDiagnosticsRecordName, "Diagnostics Mediator", this.ServerOfflineMode,"10"));
                _records.Add(CreateRecord(currentId++, SiebelDatabaseDiagnosticsRecordName, "Diagnostics Mediator", this.ServerOfflineMode,"10"));
                _records.Add(CreateRecord(currentId++, Oracle11iDiagnosticsRecordName, "Diagnostics Mediator", this.ServerOfflineMode,"5"));
                // The last row takes currentId without incrementing, because no row follows.
                _records.Add(CreateRecord(currentId, SAPDiagnosticsRecordName, "Diagnostics Mediator", this.ServerOfflineMode,"100"));
            }
        }

        protected void chbEnableDiagnostics_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the new checkbox state to the load test before Update rebinds the grid, so
            // every row's setter reads the new enable flag.
            UpdateLoadTestObject();
            Update();
        }

        protected void DiagnosticsRadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            FillDiagnosticsGridData();

            DiagnosticsRadGrid.DataSource = _records;
        }

        /// <summary>
        /// Header, footer and other non-data items are skipped; only data rows get a setter.
        /// </summary>
        protected void RadGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (!(e.Item is GridDataItem))
            {
                return;
            }

            var dataItem = (GridDataItem)e.Item;
            BindGridItem(dataItem);
        }

        /// <summary>
        /// Collects the three inputs a setter needs: the stored enable flag, whether this row's
        /// diagnostic is active, and whether its server or mediator is missing. It then lets the
        /// type-specific setter apply them.
        /// </summary>
        private void BindGridItem(GridDataItem dataItem)
        {
            string recordType = dataItem["RecordType"].Text;
            // RecordID is stored as a string in the record, so it is converted back to an int
            // here.
            int recordID = Convert.ToInt32(dataItem.GetDataKeyValue("RecordID"));

            bool isDiagnosticsEnabled = LoadTestObject.Diagnostics.IsEnable;
            bool isSelected = GetItemSelectedState(recordID);
            bool containsErrors = GetItemErrorState(recordType);

            var setter = GridItemSetterFactory.CreateSetter(dataItem);
            setter.SetDataItem(isDiagnosticsEnabled, isSelected, containsErrors);
        }

        private bool GetItemErrorState(string recordType)
        {
            switch (recordType)
            {
                // A server row is in error unless the hidden field holds exactly "1"; mediator
                // rows follow the same rule with their own field.
                case DiagnosticsGridRecordType.RECORD_TYPE_SERVER: return !isDiagnosticsServerDefined.Value.Equals("1");
                case DiagnosticsGridRecordType.RECORD_TYPE_MEDIATOR: return !isMediatorSet.Value.Equals("1");
                default: return false;
            }
        }

        private bool GetItemSelectedState(int recordId)
        {
            // The record id is cast straight to DiagnosticsTypes. For example, id 2 looks up the
            // diagnostic whose enum value is 2.
            return LoadTestObject.Diagnostics.GetDiagnosticByType((IXVEVO.PC.LTOM.Model.DiagnosticsTypes)recordId).IsActive;
        }

        private DiagnosticsGridRecord CreateRecord(int id, string name, string recordType, string recordMode, string recordVuserSampling)
        {
            return new DiagnosticsGridRecord()
            {
                RecordID = id.ToString(),
                RecordName = name,
                RecordType = recordType,
                RecordStatus = GetItemSelectedState(id),
                RecordMode = recordMode,
                RecordVuserSampling = string.Format("{0}%", recordVuserSampling)
            };
        }

        /// <summary>
        /// An empty box stores 10 as the limit. UpdateLoadTestObject then uses that stored limit.
        /// </summary>
        protected void DiagnosticsBreakdown_OnTextChanged(object sender, EventArgs e)
        {
            // An empty box stores 10. Otherwise the value is stored, for example 25 for 25.
            LoadTestObject.Diagnostics.PercentLimit = numDiagnosticsBreakdownPct.Value.HasValue ? Convert.ToInt32(numDiagnosticsBreakdownPct.Value) : 10;

            mainUpdatePanel.Update();

            // Runs after PercentLimit is stored, so with an empty box every distribution entry
            // gets the 10 just written.
            UpdateLoadTestObject();
        }

        #region CheckBox handlers
        /// <summary>
        /// Handles the checkbox inside a grid row. It expects the box's grandparent to be the row
        /// and ignores any other sender.
        /// </summary>
        protected void CheckChanged(object sender, EventArgs e)
        {
            if (!(sender is CheckBox))
            {
                return;
            }

            var chb = (CheckBox)sender;
            if (!(chb.Parent.Parent is GridDataItem))
            {
                return;
            }

            var parent = (GridDataItem)chb.Parent.Parent;
            int recordID = Convert.ToInt32(parent.GetDataKeyValue("RecordID"));

            var curObj = LoadTestObject.Diagnostics.GetDiagnosticByType((IXVEVO.PC.LTOM.Model.DiagnosticsTypes)recordID);
            // Updates the load test at once. The row's controls are then set again from that new
            // state without a full grid rebind.
            curObj.IsActive = chb.Checked;
            this.BindGridItem(parent);
        }

        #endregion

        #endregion

        #region Grid Item Setters

        /// <summary>
        /// Picks the setter from the RecordType data key. It gives the server and mediator setters
        /// the shared warning text, and returns null for any other type.
        /// </summary>
        private static class GridItemSetterFactory
        {
            public static GridItemSetter CreateSetter(GridDataItem dataItem)
            {
                string recordType = ((GridEditableItem)dataItem).GetDataKeyValue("RecordType").ToString();
                switch (recordType)
                {
                    case DiagnosticsGridRecordType.RECORD_TYPE_WEB: return new WebDataItem(dataItem);
                    case DiagnosticsGridRecordType.RECORD_TYPE_SERVER: return new ServerDataItem(dataItem) { WarningMessage = _serverConfigWarning };
                    case DiagnosticsGridRecordType.RECORD_TYPE_MEDIATOR: return new MediatorDataItem(dataItem) { WarningMessage = _mediatorConfigWarning };
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Holds the row's status checkbox and configure button. The constructor also wires the
        /// box's client click to changeWasMade().
        /// </summary>
        private abstract class GridItemSetter
        {
            protected readonly GridDataItem _dataItem;
            protected readonly CheckBox _box;
            protected readonly ImageButton _imageButton;

            protected GridItemSetter(GridDataItem item)
            {
                this._dataItem = item;
                this._box = (CheckBox)((GridEditableItem)item)["RecordStatus"].FindControl("CheckBox1");
                // Takes the first control in the configure cell as the image button.
                this._imageButton = (ImageButton)((GridEditableItem)item)["RecordConfigure"].Controls[0];
                this._box.Attributes["onclick"] = "changeWasMade();";
            }
            public string WarningMessage { get; set; }

            /// <summary>
            /// Example: with diagnostics off, the row active and its server missing, the box stays
            /// enabled and checked so it can be cleared, the button is disabled, and a minor-status
            /// icon shows the warning tooltip. With diagnostics on, the row active and no error,
            /// the button is enabled and SetImageButtonEnabled runs.
            /// </summary>
            public virtual void SetDataItem(bool enabled, bool selected, bool containsErrors)
            {
                if(selected && containsErrors)
                {
                    this._box.Enabled = true;
                    this._box.Checked = true;
                }
                else
                {
                    this._box.Enabled = (enabled && !containsErrors);
                    this._box.Checked = selected;
                }

                // The button works only when diagnostics is on, the row is active and there is no
                // error. The single & evaluates all three operands but gives the same result as
                // &&.
                _imageButton.Enabled = enabled & selected & (!containsErrors);
                if (!containsErrors)
                {
                    if (_imageButton.Enabled)
                    {
                        this.SetImageButtonEnabled();
                    }
                    else
                    {
                        _imageButton.ImageUrl = "~/Images/OneVoice/ictb_configure_dis_16.png";
                    }
                }
                else
                {
                    // An error on an active row shows the minor-status icon, and on an inactive
                    // row the info icon; both carry the warning tooltip.
                    _imageButton.ImageUrl = (selected) ? "~/Images/stat_mino_16.png" : "~/Images/stat_info_16.png";
                    _imageButton.ToolTip = WarningMessage;
                }
            }

            /// <summary>
            /// The base click shows a translated alert. Subclasses call this for the icon and then
            /// replace the click script.
            /// </summary>
            protected virtual void SetImageButtonEnabled()
            {
                _imageButton.Attributes["onclick"] = "alert('" + Localizer.Translate(this, "Alert_Not_Implemented") + "')";
                _imageButton.ImageUrl = "~/Images/OneVoice/ictb_configure_16.png";
            }
        }

        private class WebDataItem : GridItemSetter
        {
            public WebDataItem(GridDataItem item) : base(item){ }

            /// <summary>
            /// Ignores containsErrors. Web page rows depend only on the enable flag and active
            /// state, and their configure button is always disabled and blank.
            /// </summary>
            public override void SetDataItem(bool enabled, bool selected, bool containsErrors)
            {
                this._box.Enabled = enabled;
                this._box.Checked = selected;

                this._imageButton.Enabled = false;
                this._imageButton.ImageUrl = BLANK_IMG;
            }
        }

        private class ServerDataItem : GridItemSetter
        {
            public ServerDataItem(GridDataItem item) : base(item) { }

            protected override void SetImageButtonEnabled()
            {
                base.SetImageButtonEnabled();
                // Overwrites the alert click that base set, keeping the enabled icon.
                _imageButton.Attributes["onclick"] = "ViewJ2EE_NetDiagnosticsConfigWindow();";
            }
        }

        private class MediatorDataItem : GridItemSetter
        {
            public MediatorDataItem(GridDataItem item) : base(item) { }

            protected override void SetImageButtonEnabled()
            {
                base.SetImageButtonEnabled();
                // The id comes from the RecordID cell text, not from the data key.
                _imageButton.Attributes["onclick"] = GetMediatorItemConfigureClickJs(Convert.ToInt32(_dataItem["RecordID"].Text));
            }

            /// <summary>
            /// Ids 3 to 6 match the mediator rows built in FillDiagnosticsGridData, and their
            /// arguments are passed to the client functions as written. Any other id gets an empty
            /// click script.
            /// </summary>
            private static string GetMediatorItemConfigureClickJs(int recordID)
            {
                switch (recordID)
                {
                    case 3: return
                            String.Format("openSpecificDgs('{0}','{1}','{2}','{3}','{4}',{5});", "3", "Siebel",
                                "SARM", "SiebelSarm", "60007", 600);
                    case 4: return
                            String.Format("openSpecificDgs('{0}','{1}','{2}','{3}','{4}',{5});", "4", "Siebel%20DB",
                                "SiebelDB", "SiebelDB", "60008", 600);
                    case 5: return
                            String.Format("openSpecificDgs('{0}','{1}','{2}','{3}','{4}',{5});", "5", "Oracle%2011i",
                                "OracleDB", "OracleDB", "60009", 600);
                    case 6: return "ViewSAPDiagnosticsConfigWindow()";
                    default: return string.Empty;
                }
            }
        }

        #endregion
    }
}
