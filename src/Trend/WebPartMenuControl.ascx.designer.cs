namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    public partial class WebPartMenuControl
    {
        protected global::System.Web.UI.WebControls.ImageButton imgEditMeasurement;
        protected global::System.Web.UI.WebControls.Label lblWebPartOptionSelectMeasurements;
        protected global::System.Web.UI.WebControls.ImageButton imgEditTrendView;
        protected global::System.Web.UI.WebControls.Label lblWebPartOptionEditDisplaySetting;
        protected global::System.Web.UI.WebControls.ImageButton imgEditTrendViewTitle;
        protected global::System.Web.UI.WebControls.Label lblWebPartOptionEditTrendViewTitle;
        protected global::System.Web.UI.WebControls.ImageButton imgCompareToBaseline;
        protected global::System.Web.UI.WebControls.Label lblCompareToBaseline;
        protected global::System.Web.UI.WebControls.ImageButton imgCompareToPrevious;
        protected global::System.Web.UI.WebControls.Label lblCompareToPrevious;
        protected global::System.Web.UI.WebControls.ImageButton imgShowDiffNumberMode;
        protected global::System.Web.UI.WebControls.Label lblShowDiffNumberMode;
        protected global::System.Web.UI.WebControls.ImageButton imgShowDiffercentageMode;
        protected global::System.Web.UI.WebControls.Label lblShowDiffPercentageMode;
        protected global::System.Web.UI.WebControls.ImageButton imgDontShowDiff;
        protected global::System.Web.UI.WebControls.Label lblDoNotShowDifference;
        protected global::System.Web.UI.WebControls.ImageButton imgColorTrends;
        protected global::System.Web.UI.WebControls.Label lblColorTrends;
        protected global::System.Web.UI.WebControls.ImageButton imgShow3DMode;
        protected global::System.Web.UI.WebControls.Label lblShow3DMode;
        protected global::System.Web.UI.WebControls.ImageButton imgShowValues;
        protected global::System.Web.UI.WebControls.Label lblShowValues;
        protected global::System.Web.UI.WebControls.ImageButton imgExportCSV;
        protected global::System.Web.UI.WebControls.Label lblExporttoCSV;
        protected global::System.Web.UI.WebControls.ImageButton imgDeleteView;
        protected global::System.Web.UI.WebControls.Label lblDeleteThisTrendView;
    }
}
