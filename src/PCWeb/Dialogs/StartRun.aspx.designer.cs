using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.UserSite.UserControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class StartRun
    {
        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanelLogin;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlStartRunError;
        protected global::System.Web.UI.WebControls.Label lblTestNotValid;
        protected global::System.Web.UI.WebControls.Label lblTestNotValidFix;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlStartRun;
        protected global::Telerik.Web.UI.RadToolBar TestInstanceToolBar;
        protected global::IXVEVO.PC.Web.UI.UserSite.UserControls.TabStrip timeSlotMode;
        protected global::System.Web.UI.WebControls.PlaceHolder reservations;
        protected global::System.Web.UI.WebControls.PlaceHolder NoTimeSlotsMessage;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgNoTimeslot;
        protected global::System.Web.UI.WebControls.Label lblNoTimeSlot;
        protected global::Telerik.Web.UI.RadGrid listIReservations;
        protected global::System.Web.UI.WebControls.PlaceHolder phProperties;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblTimeslotProperties;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Duration;
        protected global::Telerik.Web.UI.RadNumericTextBox rntHours;
        protected global::Telerik.Web.UI.RadNumericTextBox rntMins;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.LinkButton lnkResources;
        protected global::System.Web.UI.WebControls.Label lblVudsCaption;
        protected global::System.Web.UI.WebControls.Label lblVusers;
        protected global::System.Web.UI.WebControls.LinkButton lnkNumericVuds;
        protected global::System.Web.UI.WebControls.HiddenField hdnVudsAmount;
        protected global::Telerik.Web.UI.RadNumericTextBox radNumericVuds;
        protected global::System.Web.UI.WebControls.Label lblVuds;
        protected global::Telerik.Web.UI.RadComboBox ddlPostRunAction;
        protected global::System.Web.UI.WebControls.Image infoIcon;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.PlaceHolder placeHolderEnviroments;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblRealizedDiv;
        protected global::System.Web.UI.WebControls.Label lblRealizedTopologies;
        protected global::Telerik.Web.UI.RadComboBox realizedTopologies;
        protected global::System.Web.UI.WebControls.Button btnCalc;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AvailabilityResultsDiv;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.UpdatePanel updatepanelAvailabilityResults;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgTimeslot;
        protected global::System.Web.UI.WebControls.Label lblAvailabilityResults;
        protected global::System.Web.UI.WebControls.BulletedList lbValidity;
        protected HelpButton btnHelp;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Button btnRun;
        protected global::System.Web.UI.WebControls.HiddenField IsRunButtonClicked;
        protected global::System.Web.UI.WebControls.HiddenField TestIDHidden;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
