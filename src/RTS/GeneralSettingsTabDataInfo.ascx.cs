/*
 * Renders the selected tab of the general settings page. It reads the settings object stored under
 * the page's session key, takes the tab from the host page, and fills the placeholder with
 * ViewManager's UI at Load and again at PreRender.
 */
using System;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.RTS.Controls;
using Telerik.Web.UI;
using IXVEVO.PC.RTS.Presentation;
using IXVEVO.PC.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class GeneralSettingsTabDataInfo : System.Web.UI.UserControl
    {
        private const string SessionKey = "SessionKey";
        private RTSGeneralSettings _RTSGeneralSettings;
        private BaseRTSControl _selectedTab;

        public RTSGeneralSettings RTSGeneralSettings
        {
            get 
            {
                _RTSGeneralSettings = Session[SessionKey] as RTSGeneralSettings;
                return _RTSGeneralSettings; 
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            lblTitle.Text = SelectedTab.Label;
            ViewManager vmr = new ViewManager(RTSGeneralSettings.StructureManagerItem);
            PlaceHolder1.Controls.Add(vmr.ShowUI(SelectedTab));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            ViewManager vmr = new ViewManager(RTSGeneralSettings.StructureManagerItem);
            // Rebuilding here picks up changes made by click handlers, such as loading defaults,
            // because those handlers run after Load.
            PlaceHolder1.Controls.Clear();
            PlaceHolder1.Controls.Add(vmr.ShowUI(SelectedTab));
        }

        private BaseRTSControl SelectedTab
        {
            get
            {
                if (_selectedTab == null)
                {
                    // The cast ties this control to the GeneralSettings page; hosted on any other
                    // page it throws InvalidCastException.
                    _selectedTab = ((GeneralSettings)this.Page).SelectedTab;
                }
                return _selectedTab;
            }
        }
    }
}
