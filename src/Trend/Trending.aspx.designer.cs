using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class Trending
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource os;
        protected global::System.Web.UI.WebControls.Label lblTrendingTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePaneToolBar;
        protected AuthorizationlmageButton imgNew;
        protected AuthorizationlmageButton imgSaveAs;
        protected AuthorizationlmageButton imgDelete;
        protected global::System.Web.UI.WebControls.ImageButton imgRefresh;
        protected global::System.Web.UI.WebControls.ImageButton btnRefresh;
        protected global::System.Web.UI.UpdatePanel UpdatePanelGrid;
        protected global::IXVEVO.PC.Web.UI.WebControls.FilteredGridView gridview;
        protected global::System.Web.UI.UpdatePanel UpdatePanelTrendInfo;
        protected global::System.Web.UI.WebControls.Label lblTrendReportInformationTitle;
        protected global::System.Web.UI.WebControls.Label lblTrendName;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator VRFName;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator VRFName2;
        protected global::System.Web.UI.WebControls.Label lblTextDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterName;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender filterDescription;
        protected global::System.Web.UI.WebControls.Label lblDateCreatedTitle;
        protected global::System.Web.UI.WebControls.Label lblDateCreated;
        protected global::System.Web.UI.WebControls.Label lblDateModifiedTitle;
        protected global::System.Web.UI.WebControls.Label lblDateModified;
        protected global::System.Web.UI.WebControls.Label lblLastModifiedByTitle;
        protected global::System.Web.UI.WebControls.Label lblLastModifiedBy;
        protected global::System.Web.UI.WebControls.Label lblNumberOfTrendedRunsTitle;
        protected global::System.Web.UI.WebControls.Label lblNumberOfTrendedRuns;
        protected global::System.Web.UI.WebControls.Button btnSaveChanges;
        protected global::System.Web.UI.WebControls.Button btnResetChanges;
        protected global::System.Web.UI.WebControls.ValidationSummary VSSaveEditUser;
        protected global::System.Web.UI.WebControls.HiddenField HidIsChangeWasMade;
        protected global::System.Web.UI.WebControls.HiddenField HidClientWidth;
        protected global::System.Web.UI.WebControls.HiddenField HidClientHeigth;
    }
}
