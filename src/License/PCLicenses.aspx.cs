/*
 * Displays licenses in a paged grid and lets the user add a license or switch whether hidden
 * licenses are listed. Each grid data request calls GetLicenseData, which loads licenses through
 * the page presenter. It drops hidden licenses while HideObsoleteLicenses is set, and every bound
 * row then has its zero counts blanked. Toolbar commands change the presenter and rebind the grid.
 * The summary control is given the same presenter in Page_Load, so it reflects the same license
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Licenses.Model.Api;
using IXVEVO.PC.Licenses.PresenterInterfaces;
using IXVEVO.PC.Licenses.Presenters;
using IXVEVO.PC.Licenses.PCLicense;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.LoadTest;

namespace IXVEVO.PC.Web.UI.UserSite.License
{
    public partial class PCLicenses : LicensePageBase
    {
        /// <summary>
        /// Grid cell positions whose text is cleared when it is exactly "0".
        /// </summary>
        private const int         LICENSES_GRID_CAPACITY_CELL_INDEX      = 7;
        private const int         LICENSES_GRID_VUSERS_CELL_INDEX        = 8;
        private const int         LICENSES_GRID_CONNCURENT_RUNS_CELL_INDEX = 9;
        protected  RadGrid        GridViewControl { get { return LicensesList; } }
        private const string AJAX_PANEL_STYLE_NAME = "Ajax";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PCLicenses));

        #region Private functionality

        private void GetDataFromWebRequest(out string domain, out string projectName, out string sessionCookie)
        {
            domain = Convert.ToString(Request["domain"]);
            projectName = Convert.ToString(Request["project"]);
            sessionCookie = Request["cookie"];
        }

        #endregion Private functionality

        #region Override Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            GridViewControl.PageSize = 10;

            // The handlers are attached in OnInit, before Load, so data requests and row binding
            // are handled on every request, postbacks included.
            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);
            GridViewControl.ItemDataBound += new GridItemEventHandler(GridViewControl_ItemDataBound);
       }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after the postback event handlers, so the toolbar reflects any hidden-state
            // change those handlers made.
            SetToolbarStates();
            GridViewControl.AddEmptyRows(GridViewControl.PageSize);
        }

        #endregion Override Methods

        #region Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PCLicenses.aspx.js", ResolveUrl("~/License/PCLicenses.aspx.js"));

            string domain;
            string projectName;
            string sessionCookie;

            GetDataFromWebRequest(out domain, out projectName, out sessionCookie);

            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, AJAX_PANEL_STYLE_NAME);

            // Gives the summary control the page's presenter so both read the same license state.
            LoadSummaryControl(LicenseDescriptor.None);

        }


        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Only data rows are checked, not header, footer or pager items. The comparison is
            // exact, so "0" is cleared but "00" or "0.0" stays.
            if(e.Item is GridDataItem)
            {
                if (e.Item.Cells[LICENSES_GRID_CAPACITY_CELL_INDEX].Text.Equals("0"))
                {
                    e.Item.Cells[LICENSES_GRID_CAPACITY_CELL_INDEX].Text = string.Empty;
                }
                if (e.Item.Cells[LICENSES_GRID_VUSERS_CELL_INDEX].Text.Equals("0"))
                {
                    e.Item.Cells[LICENSES_GRID_VUSERS_CELL_INDEX].Text = string.Empty;
                }
                if (e.Item.Cells[LICENSES_GRID_CONNCURENT_RUNS_CELL_INDEX].Text.Equals("0"))
                {
                    e.Item.Cells[LICENSES_GRID_CONNCURENT_RUNS_CELL_INDEX].Text = string.Empty;
                }
            }
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Runs whenever the grid needs data, including after each Rebind on this page, so the
            // list follows the presenter's current state.
            GridViewControl.DataSource = GetLicenseData();
        }

        protected void OnInvisibleRefreshButtonClick(object sender, EventArgs e)
        {
            // Both the grid and the summary are reloaded, so a refresh triggered from the client
            // keeps them in step.
            LicensesList.Rebind();
            LicenseSummaryControl.updateData();
        }

        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            IToolbar presenter = LicenseHelper.GetIToolbarPresenter(Presenter);

            RadToolBarButton rtb = e.Item as RadToolBarButton;
            // The license text is the clicked button's Value, trimmed of surrounding whitespace.
            string licenseStr = e.Item.Value.Trim();
            

            switch (rtb.CommandName)
            {
                case ("InsertLicense") :
                    if (licenseStr != null)
                    {
                        try
                        {
                            LicenseStatus status = presenter.AddLicense(licenseStr, ClientLocale);
                            ValidateLicenseStatus(status);

                            // The grid and summary reload only for ValidLicense. Other statuses
                            // are handled only by ValidateLicenseStatus.
                            if (status == LicenseStatus.ValidLicense)
                            {
                                LicensesList.Rebind();
                                LicenseSummaryControl.updateData();
                            }
                            // A new GUID key makes each registration unique, so the script is
                            // emitted even if it was registered earlier in the request. If
                            // AddLicense or the validation throws, the exception is caught below
                            // and this script is not registered.
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(), "SetLoadingDivVisibility(false);", true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;

                case ("RemoveOutdatedLicenses"):
                    // After the presenter's hidden state changes, the grid is rebound so
                    // GetLicenseData runs again.
                    presenter.SetHiddenState(true);
                    LicensesList.Rebind();

                    break;

                case ("ShowAllLicenses"):
                    presenter.SetHiddenState(false);
                    LicensesList.Rebind();
                    break;
            }
        }

        /// <summary>
        /// Returns an img tag: the expired icon when IsHidden is true, the valid icon otherwise.
        /// For null or anything that is not an ILicense, it returns an empty string.
        /// </summary>
        protected string SetStatusIcon(object taskObj)
        {
            ILicense task = taskObj as ILicense;

            string imgPath = string.Empty;
            string imageToolTip = string.Empty;
            if (task != null)
            {
                if (task.IsHidden)
                {
                    imgPath = "../images/OneVoice/license_expire_16_ico.png";
                    imageToolTip = "License is expired";
                }
                else
                {
                    imgPath = "../images/OneVoice/license_valid_16_ico.png";
                    imageToolTip = "License is valid";
                }

                imgPath = string.Format("<img src='{0}' title='{1}'>", imgPath, imageToolTip);
            }

            return imgPath;
        }
        #endregion Handlers

        #region Private methods



        private IList<ILicense> GetLicenseData()
        {
            IList<ILicense> lics = LicenseHelper.GetIShowLicensesPresenter(Presenter).LoadLicenses();
            
            if (Presenter.HideObsoleteLicenses)
            {
                // Builds a new list without IsHidden licenses. Otherwise the loaded list is
                // returned as it is.
                return lics.Where(lic => !lic.IsHidden).ToList();
            }
            else
            {
                return lics;
            }
        }

        #endregion Private methods

        private void LoadSummaryControl(LicenseDescriptor licenseDescriptor)
        {
            ((ILicenseCtrl)LicenseSummaryControl).Presenter = Presenter;
        }

        private void SetToolbarStates()
        {
            bool hideObsoleLicState = Presenter.HideObsoleteLicenses;
            // Exactly one of toolbar items 2 and 3 is visible: item 3 while obsolete licenses are
            // hidden, item 2 otherwise.
            licensesToolbar.Items[2].Visible = !hideObsoleLicState;
            licensesToolbar.Items[3].Visible = hideObsoleLicState;
        }
    }
}
