/*
 * Page that lists every license from the session presenter in a grid that can be exported to
 * Excel. It does not derive from LicensePageBase, but it uses the same Presenter session key, so
 * it shares the presenter the other license pages use. It creates one on a first request when the
 * session has none. getLicensesDetails supplies the grid data whenever the grid asks for it.
 */
namespace IXVEVO.PC.Web.UI.UserSite.License
{
    using System;
    using Telerik.Web.UI;
    using IXVEVO.PC.Licenses.Presenters;

    public partial class LicensesDetails : System.Web.UI.Page
    {
        private LicensePresenter _presenter;

        internal LicensePresenter Presenter
        {
            get
            {
                if (_presenter == null)
                {
                    _presenter = Session["Presenter"] as LicensePresenter;
                }

                return _presenter;
            }
            set
            {
                Session["Presenter"] = _presenter = value;
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            // Checks the session directly instead of the cached field, so an existing shared
            // presenter is reused.
            if (!IsPostBack && Session["Presenter"] == null)
            {
                Presenter = new LicensePresenter();
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, gridLicensesDetails.GetType());
        }

        /// <summary>
        /// Fetches the full license list on each call; paging is left to the grid.
        /// </summary>
        protected void getLicensesDetails(object source, GridNeedDataSourceEventArgs e)
        {
            var dc = LicenseHelper.GetIShowLicensesPresenter(Presenter).GetLicenses();
            gridLicensesDetails.DataSource = dc;
        }

        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            // IgnorePaging exports all rows rather than only the current page.
            gridLicensesDetails.ExportSettings.IgnorePaging = true;
            gridLicensesDetails.ExportSettings.OpenInNewWindow = true;
            gridLicensesDetails.MasterTableView.ExportToExcel();
        }
    }
}
