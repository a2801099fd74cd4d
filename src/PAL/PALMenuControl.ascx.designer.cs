using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class PALMenuControl
    {
        protected RadAjaxManagerProxy RadAjaxManagerProxy1;
        protected ImageButton imgEditMeasurement;
        protected Label lblWebPartOptionSelectMeasurements;
        protected ImageButton imgEditView;
        protected Label lblWebPartOptionEditDisplaySetting;
        protected ImageButton imgEditViewTitle;
        protected Label lblWebPartOptionEditViewTitle;
        protected ImageButton imgCompareToBaseline;
        protected Label lblCompareToBaseline;
        protected ImageButton imgCompareToPrevious;
        protected Label lblCompareToPrevious;
        protected ImageButton imgShowDiffNumberMode;
        protected Label lblShowDiffNumberMode;
        protected ImageButton imgShowDiffercentageMode;
        protected Label lblShowDiffPercentageMode;
        protected ImageButton imgDontShowDiff;
        protected Label lblDoNotShowDifference;
        protected ImageButton imgColorView;
        protected Label lblColorView;
        protected ImageButton imgShow3DMode;
        protected Label lblShow3DMode;
        protected ImageButton imgShowValues;
        protected Label lblShowValues;
        protected PlaceHolder hideCSV;
        protected ImageButton imgExportCSV;
        protected Label lblExporttoCSV;
        protected ImageButton imgDeleteView;
        protected Label lblDeleteThisView;
    }
}
