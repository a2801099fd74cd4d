/*
 * Shared base for PAL view controls. It resolves the presenter, web part, web part element,
 * comparison mode and view size either from the PAL Default page or from the workload view page
 * used by the DLT, caching most of them in nullable fields for the life of the control. Subclasses
 * supply ViewData, from which MeasurementsData is created lazily. OnInit registers report groups
 * and mappings before other view work, and OnPreRender emits the web part's settings as a
 * JavaScript variable. GetTransactionValueDefinition fills missing transaction colors with random
 * ones.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    using IXVEVO.PC.PAL.Model;
    using IXVEVO.PC.PAL.PresentationModel;
    using IXVEVO.PC.PAL.PresentationModel.Layout;
    using IXVEVO.PC.PAL.PresentationModel.Model;
    using IXVEVO.PC.PAL.PresentationModel.Model.Data;
    using IXVEVO.PC.PAL.PresentationModel.Model.Definition;
    using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
    using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
    using IXVEVO.PC.PAL.PresentationModel.View;
    using IXVEVO.PC.Web.Model;
    using IXVEVO.PC.Web.UI.UserSite.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Telerik.Web.UI;

    /// <summary>
    /// Class of all PAL view controls
    /// </summary>
    public abstract class PALViewUserControl : PALUserControl
    {
        /// <summary>
        /// Random colors are handed out per transaction name. The dictionary keeps each name's
        /// first color, so repeated lookups in one control instance get the same color.
        /// </summary>
        private readonly Random rnd = new Random();
        private readonly Dictionary<string, System.Drawing.Color> transCollors = new Dictionary<string, System.Drawing.Color>();

        #region Members & properties
        protected BaseView _view;

        private MeasurementsData _measurmentData = null;
        /// <summary>
        /// Created from ViewData on first read and then cached, so a later change to ViewData does
        /// not rebuild it.
        /// </summary>
        protected MeasurementsData MeasurementsData
        {
            get
            {
                if (this._measurmentData == null)
                {
                    this._measurmentData = this.ViewData.CreateData();
                }

                return this._measurmentData;
            }
        }

        private ComparisonMode? _comparisonMode = null;
        protected ComparisonMode ComparisonMode
        {
            get
            {
                // Resolved once: the DLT always compares against the baseline, and otherwise the
                // web part's own setting is used.
                if (!this._comparisonMode.HasValue)
                {
                    this._comparisonMode = this.IsFromDLT ? ComparisonMode.Baseline : this.CurrentWebPart.ComparisonMode;
                }

                return this._comparisonMode.Value;
            }
        }

        /// <summary>
        /// When the parent page is not a Default page, the page is cast to PALWorkloadView, and
        /// that cast throws InvalidCastException if the page is neither type.
        /// </summary>
        protected Presenter Presenter
        {
            get
            {
                // In the test designer's workload view (DLT) the report's presenter is the page's.
                return this.MyPAL != null ? this.MyPAL.Presenter : ((IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.PALWorkloadView)this.Page).Presenter;
            }
        }

        protected IDataSetsPresenter DataSetsPresenter
        {
            get
            {
                return this.Presenter.GetDataSetsPresenter();
            }
        }

        private BasePALItem _currentWebPart = null;
        protected BasePALItem CurrentWebPart
        {
            get
            {
                // Null outside a Default page. A null result from LoadWebPart is not cached, so
                // the lookup repeats on each read.
                if (this._currentWebPart == null)
                {
                    this._currentWebPart = this.MyPAL == null ? null : this.MyPAL.LoadWebPart(this.ID);
                }

                return this._currentWebPart;
            }
        }

        protected Default MyPAL
        {
            get
            {
                return this.ParentPage as Default;
            }
        }

        protected IList<ReportItemAdapter> ReportData
        {
            get
            {
                return this.DataSetsPresenter.ReportData;
            }
        }

        private bool? _isWebPartInActiveTab = null;
        protected bool IsWebPartInActiveTab
        {
            get
            {
                // The DLT and controls without a web part count as always active. Only real web
                // parts ask the PAL page, and they ask once per control.
                if (this.IsFromDLT || this.CurrentWebPart == null)
                {
                    return true;
                }

                if (!this._isWebPartInActiveTab.HasValue)
                {
                    this._isWebPartInActiveTab = this.MyPAL.IsWebPartInActiveTab(this.CurrentWebPart.WebPartID);
                }

                return this._isWebPartInActiveTab.Value;
            }
        }

        private WebPartElement _currentWebPartElement = null;

        protected WebPartElement CurrentWebPartElement
        {
            get
            {
                if (this._currentWebPartElement == null)
                {
                    // The DLT designer tab, whose ID matches the DesignLoadTest tab name, takes
                    // its element from PALHelper under key "3". Other controls look the element up
                    // by web part ID, which needs CurrentWebPart to be non-null.
                    if (this.IsFromDLT && Default.ConstTabs.DesignLoadTest.ToString() == this.ID)
                    {
                        var palHelper = new PALHelper();
                        this._currentWebPartElement = palHelper.PALItems["3"];
                    }
                    else
                    {
                        this._currentWebPartElement = this.Presenter.GetWebPartElementById(this.CurrentWebPart.WebPartID);
                    }
                }

                return this._currentWebPartElement;
            }
        }

        #endregion

        #region OnLoad, OnInit, OnPreRender
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Groups are registered in the report items before mappings are updated from those
            // items. Both happen in OnInit, so they are in place before this control's Load and
            // PreRender stages.
            this.DataSetsPresenter.RegisterGroupsInReportItems();
            this.DataSetsPresenter.UpdateMappingsByReportItems();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Skipped when there is no web part, and for DLT unless a running test is selected,
            // since the state below reads CurrentWebPart.
            if (this.CurrentWebPart != null && (!this.IsFromDLT || !string.IsNullOrEmpty(this.Presenter.SelectedRunningTestID)))
            {
                this.RegisterWebPartJSState();
            }
        }

        /// <summary>
        /// Register WebPart JS varibale in order to save it in HTML page state (ViewState)
        /// </summary>
        private void RegisterWebPartJSState()
        {
            // For ID "part-7" with 3D on, labels off, Baseline comparison and color on, this emits
            // var wp_part7 = 'Is3D=TRUE#IsSL=FALSE#CM=BASELINE#IsColor=TRUE#DiffStyle=' followed
            // by the upper-cased diff mode. Hyphens are removed so the name is a valid JavaScript
            // identifier.
            string ScriptText = string.Format("var wp_{0} = '{1}';",
                this.ID.Replace("-", ""),
                string.Format("Is3D={0}#IsSL={1}#CM={2}#IsColor={3}#DiffStyle={4}",
                    this.CurrentWebPart.Is3DEnabled.ToString().ToUpper(),
                    this.CurrentWebPart.IsShowLabelAsValue.ToString().ToUpper(),
                    this.CurrentWebPart.ComparisonMode.ToString().ToUpper(),
                    this.CurrentWebPart.IsColorView.ToString().ToUpper(),
                    this.CurrentWebPart.ComparisionDiffMode.ToString().ToUpper()));
            // A new GUID key makes every call register a separate script, so it is never merged
            // with another registration.
            ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), ScriptText.Trim(), true);
        }

        #endregion

        #region View properties

        private int? _viewWidth = null;

        /// <summary>
        /// Gets a value indicating the view width.
        /// </summary>
        protected int? ViewWidth
        {
            get
            {
                if (!this._viewWidth.HasValue)
                {
                    int val;

                    // Full width is the presenter's full width minus 30, and a result of 5 or less
                    // falls back to 790. For example, ViewFullWidth 0 gives -30 and so 790, while
                    // 1000 gives 970. IsFromDLT is checked first and is true whenever
                    // CurrentWebPart is null, so the web part is read only when it exists.
                    if (this.IsFromDLT || this.CurrentWebPart.IsFullWidth || this.CurrentWebPart.IsFullScreen)
                    {
                        val = this.PAL.Presenter.ViewFullWidth - 30;

                        if (val <= 5)
                        {
                            val = 790;
                        }
                    }
                    else
                    {
                        // Normal width is used as is unless it is 5 or less, in which case it
                        // becomes 395.
                        val = this.PAL.Presenter.ViewNormalWidth;

                        if (val <= 5)
                        {
                            val = 395;
                        }
                    }

                    this._viewWidth = val;
                }

                return this._viewWidth;
            }
        }

        private int? _viewHeight = null;

        /// <summary>
        /// Gets a value indicating the view height.
        /// </summary>
        protected int? ViewHeight
        {
            get
            {
                if (!this._viewHeight.HasValue)
                {
                    int val;
                    // Same scheme as ViewWidth but without subtracting 30: full height falls back
                    // to 400 and normal height to 200 when the presenter reports 5 or less.
                    if (this.IsFromDLT || this.CurrentWebPart.IsFullScreen || this.CurrentWebPart.IsFullHeigth)
                    {
                        val = this.PAL.Presenter.ViewFullHeight;

                        if (val <= 5)
                        {
                            val = 400;
                        }
                    }
                    else
                    {
                        val = this.PAL.Presenter.ViewNormalHeight;

                        if (val <= 5)
                        {
                            val = 200;
                        }
                    }
                    
                    this._viewHeight = val;
                }

                return this._viewHeight;
            }
        }

        /// <summary>
        /// Gets a value indicating whether opened from the DLT.
        /// </summary>
        protected bool IsFromDLT
        {
            // Not cached, so each read re-checks in order. No web part means DLT. Next, an
            // explicit fromDLT query value decides, parsed by bool.Parse, which accepts only true
            // or false in any case and throws FormatException otherwise. Finally, a selected
            // running test also means DLT.
            get
            {
                // true for DLT
                if (this.CurrentWebPart == null)
                {
                    return true;
                }

                if (!string.IsNullOrEmpty(this.Request.QueryString["fromDLT"]))
                {
                    return bool.Parse(this.Request.QueryString["fromDLT"]);
                }

                if (!string.IsNullOrEmpty(this.Presenter.SelectedRunningTestID))
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Abstract Protected Members & Properties
        /// <summary>
        /// HTML table which store all main information - CSV, Download Buttons, etc  
        /// </summary>
        protected abstract HtmlGenericControl MainTableControl { get; }

        /// <summary>
        /// HTML element which holds the error message
        /// </summary>
        protected abstract HtmlGenericControl ErrorTableControl { get; }

        /// <summary>
        /// Inherited class Label instance for message control
        /// </summary>
        protected abstract Label ErrorMessageControl { get; }

        protected abstract BaseView ViewData { get; }
        #endregion

        protected bool IsReportContainsTests()
        {
            // False for an empty report; a single LoadTest item is enough to make it true.
            return this.DataSetsPresenter.ReportData.Any(item => item.ContextType == DataType.LoadTest);
        }

        /// <summary>
        /// Set by GetTransactionValueDefinition when it assigns a color, which tells callers that
        /// the element's definition object was modified.
        /// </summary>
        protected bool WebPartDefinitionChanged { get; set; }

        protected TransactionValueDefinition GetTransactionValueDefinition(string name, string type)
        {
            // Mapping definitions take precedence over transaction definitions, and the result is
            // null if neither matches.
            var def = this.CurrentWebPartElement.GetMappingValueDefinition(name, type) ??
                this.CurrentWebPartElement.GetTransactionValueDefinition(name, type);
            if (def == null)
            {
                return null;
            }

            // A definition without a color gets the name's remembered random color, with each
            // channel drawn from 0 to 255. The definition object itself is changed.
            if (def.RGBColor == Color.Empty)
            {
                if (!this.transCollors.ContainsKey(name))
                {
                    this.transCollors[name] = Color.FromArgb(this.rnd.Next(256), this.rnd.Next(256), this.rnd.Next(256));
                }

                def.RGBColor = this.transCollors[name];
                this.WebPartDefinitionChanged = true;
            }

            return def;
        }
    }
}
