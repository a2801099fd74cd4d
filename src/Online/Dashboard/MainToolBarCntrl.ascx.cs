/*
 * Runs the dashboard's main toolbar. Clicks reach OnMainToolbarButtonClick by command name. Tab
 * commands become a TabButtonClick event carrying a tab index. Stop commands ask the execution
 * proxy to stop the query-string run, but only when the hosting RunScreen's presenter already
 * reports a stopping state. At pre-render, icons go onto toolbar items found by fixed position,
 * while the page calls HandleStopping or HandleFinished to swap stop buttons and disable dialogs.
 */
using IXVEVO.PC.API.Common;
using System;
using System.Web.UI;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.Online;
using IXVEVO.PC.LTEM.ExecutionProxy;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public class MainToolBarCntrl : UserControlBase
    {
        #region Constants
        /// <summary>
        /// These values travel as SelectedIndex in TabsButtonsArgs, so subscribers must share this
        /// numbering.
        /// </summary>
        private const int GRAPHS_TAB = 0;
        private const int STATUS_TAB = 1;
        private const int TRANSACTIONS_TAB = 2;
        private const int MESSAGES_TAB = 3;
        #endregion

        #region Controls
        protected RadToolBar MainToolBar;

        protected AuthorizationToolBarButton _vusersDetails;
        protected AuthorizationToolBarButton _runVusers;
        protected AuthorizationToolBarButton _stopLT;
        protected AuthorizationToolBarButton _stopLTNow;

        protected RadToolBarDropDown _designSchedule;
        protected AuthorizationToolBarButton _designGroups;
        protected AuthorizationToolBarButton _designScheduler;

        protected RadToolBarDropDown _monitors;
        protected AuthorizationToolBarButton _mofw;

        protected AuthorizationToolBarButton _rendezvous;
        protected AuthorizationToolBarButton _loadGenerators;
        protected AuthorizationToolBarButton _timeslot;
        protected RadToolBarButton Filter;
        protected RadToolBarButton _servicesSimulationToolBarButton;
        protected AuthorizationToolBarButton _addToPAL;
        protected RadToolBarButton _runsTrend;

        protected HelpToolBarButton btnHelp;

        protected HiddenField hidRefreshRate;
        protected HiddenField hidHelpUrl;
        #endregion

        #region Properties
        /// <summary>
        /// Keeps the refresh rate in a hidden field so it survives postbacks. An empty field reads
        /// as null, and assigning null writes an empty string. Non-numeric text makes int.Parse
        /// throw.
        /// </summary>
        private int? RefreshRate
        {
            get
            {
                return string.IsNullOrEmpty(hidRefreshRate.Value) ? (int?)null : int.Parse(hidRefreshRate.Value);
            }
            set
            {
                hidRefreshRate.Value = value.ToString();
            }
        }
        #endregion

        #region Events
        public event EventHandler<TabsButtonsArgs> TabButtonClick;
        #endregion

        #region Private methods
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void RaiseTabButtonClick(int selectedIndex)
        {
            if (TabButtonClick != null)
                TabButtonClick(this, new TabsButtonsArgs() { SelectedIndex = selectedIndex });
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// tabIdx must point at a RadToolBarButton; for any other item the cast yields null and
        /// setting Checked throws.
        /// </summary>
        internal void SetSelectedTab(int tabIdx)
        {
            (MainToolBar.Items[tabIdx] as RadToolBarButton).Checked = true;
        }
        #endregion

        #region Page Methods
        protected void Page_Init(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this.Page, typeof(RadToolBar), Skins.Simple);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Adds the control's companion client script, resolved from the application root.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "MainToolBarCntrl.ascx.js", this.ResolveUrl("~/Online/Dashboard/MainToolBarCntrl.ascx.js"));
        }

        /// <summary>
        /// Icons are applied here, after postback event handlers have run in the page lifecycle.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            SetControlsState();
        }

        #endregion

        #region Buttons Events
        protected void OnMainToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            // Assumes the clicked item is a RadToolBarButton; its command name selects the action
            // below.
            string cmdName = (e.Item as RadToolBarButton).CommandName;

            switch (cmdName)
            {
                case "StopLT":
                case "StopNow":

                    // Either stop command acts only while the presenter reports a stopping state,
                    // and then always stops with StopMode.Now. Otherwise nothing happens
                    // server-side.
                    if ((this.Page as RunScreen).Presenter.IsStoppingState)
                    {
                        // runID must be present and numeric or int.Parse throws; the using block
                        // disposes the proxy after the single call.
                        int runId = int.Parse(Request.QueryString["runID"]);
                        using (IExecutionProxy _execProxy = new ExecutionProxy(UtilsHelper.PcServerUri))
                            _execProxy.StopLoadTestFromPC(runId, LT.Model.StopMode.Now);
                    }
                    break;

                case "Graphs":
                    RaiseTabButtonClick(GRAPHS_TAB);
                    break;

                case "Groups":
                    RaiseTabButtonClick(STATUS_TAB);
                    break;

                case "Transaction":
                    RaiseTabButtonClick(TRANSACTIONS_TAB);
                    break;

                case "Messages":
                    RaiseTabButtonClick(MESSAGES_TAB);
                    break;
                // Other commands need no server-side handling here.
                default:
                    break;
            }
        }
        #endregion

        #region ControlsState
        /// <summary>
        /// Items are fetched by position in the toolbar markup, so inserting or reordering items
        /// there moves icons onto the wrong items. Skipped positions such as 0, 5 and 9 get no icon
        /// from this code.
        /// </summary>
        private RadToolBarItem VusersDetailsButton { get { return MainToolBar.Items[1]; } }
        private RadToolBarItem RunVusersButton { get { return MainToolBar.Items[2]; } }
        private RadToolBarItem StopLTButton { get { return MainToolBar.Items[3]; } }
        private RadToolBarItem StopLTNowButton { get { return MainToolBar.Items[4]; } }
        private RadToolBarItem DesignScheduleDropDown { get { return MainToolBar.Items[6]; } }
        private RadToolBarItem MonitorsDropDown { get { return MainToolBar.Items[7]; } }
        private RadToolBarItem RendezvousButton { get { return MainToolBar.Items[8]; } }
        private RadToolBarItem LoadGeneratorsButton { get { return MainToolBar.Items[10]; } }
        private RadToolBarItem TimeslotButton { get { return MainToolBar.Items[11]; } }
        private RadToolBarItem ServicesSimulationButton { get { return MainToolBar.Items[15]; } }
        private RadToolBarItem AddToPALButton { get { return MainToolBar.Items[17]; } }
        private RadToolBarItem RunsTrend { get { return MainToolBar.Items[19]; } }
        
        private void SetControlsState()
        {
            SetImage(VusersDetailsButton, ConstImages.Vuser);
            SetImage(RunVusersButton, ConstImages.AddVuser);
            SetImage(StopLTButton, ConstImages.StopRun);
            SetImage(StopLTNowButton, ConstImages.StopNow);

            SetImage(DesignScheduleDropDown, ConstImages.AddNewGroup);

            SetImage(MonitorsDropDown, ConstImages.MonitorProfileOptionsIcon);

            SetImage(RendezvousButton, ConstImages.Rendezvous);
            SetImage(LoadGeneratorsButton, ConstImages.Hosts);
            SetImage(TimeslotButton, ConstImages.TimeslotDurationDialog);
            SetImage(ServicesSimulationButton, ConstImages.SevDialog);
            SetImage(AddToPALButton, ConstImages.AddToPal);
            SetImage(RunsTrend, ConstImages.RunsTrend);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns the text of txtDashboardFilterValue inside the Filter button, or an empty string
        /// when either control cannot be found.
        /// </summary>
        public string GetFilterValue()
        {
            string ret = string.Empty;
            Control control = this.MainToolBar.FindButtonByCommandName("Filter") as Control;
            if (control != null)
            {
                TextBox textBox = control.FindControl("txtDashboardFilterValue") as TextBox;
                if (textBox != null)
                    ret = textBox.Text;
            }
            return ret;
        }

        /// <summary>
        /// Counterpart of GetFilterValue; silently does nothing when the button or text box is
        /// missing.
        /// </summary>
        public void SetFilterValue(string value)
        {
            Control control = this.MainToolBar.FindButtonByCommandName("Filter") as Control;
            if (control != null)
            {
                TextBox textBox = control.FindControl("txtDashboardFilterValue") as TextBox;
                if (textBox != null)
                    textBox.Text = value;
            }
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Swaps the normal stop button for the stop-now button, so only the immediate stop stays
        /// offered, then disables the dialog buttons.
        /// </summary>
        public void HandleStopping()
        {
            _stopLT.Visible = false;
            _stopLTNow.Visible = true;
            DisableDialogs();
        }

        private void DisableDialogs()
        {
            // Chained assignment disables every dialog button and both dropdowns; stop, tab,
            // filter and other buttons are left untouched.
            _vusersDetails.Enabled = _runVusers.Enabled = _timeslot.Enabled = _designSchedule.Enabled = _loadGenerators.Enabled = _mofw.Enabled = _monitors.Enabled = _rendezvous.Enabled = false;
        }

        #endregion

        /// <summary>
        /// A finished run gets the same toolbar state as a stopping one, then subscribers are
        /// switched to the status tab.
        /// </summary>
        internal void HandleFinished()
        {
            HandleStopping();

            RaiseTabButtonClick(STATUS_TAB);
        }
    }
}
