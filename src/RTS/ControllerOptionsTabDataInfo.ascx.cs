/*
 * Renders the option tab chosen on the hosting Options page. The tab's label becomes the title,
 * and a ViewManager built from the controller options held in session produces the tab's UI. That
 * UI is added during load and built again before render, so it reflects changes made by postback
 * events that run after Page_Load.
 */
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.RTS.Presentation;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.RTS.Controls;

namespace IXVEVO.PC.Web.UI.UserSite.RTS
{
    public partial class ControllerOptionsTabDataInfo : System.Web.UI.UserControl
    {
        private const string SessionKey = "RTS.Options.ControlerOptions";
        private ControlerOptions _controlerOptions;
        private BaseRTSControl _selectedTab = null;

        public ControlerOptions ControlerOptions
        {
            get
            {
                // Reads the session on every access, so the value is current but is null when the
                // key is absent, and the member calls below then throw.
                _controlerOptions = Session[SessionKey] as ControlerOptions;
                return _controlerOptions;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            lblTitle.Text = SelectedTab.Label;
            ViewManager viewManager = new ViewManager(ControlerOptions.StructureManagerItem);
            PlaceHolder1.Controls.Add(viewManager.ShowUI(SelectedTab));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ViewManager viewManager = new ViewManager(ControlerOptions.StructureManagerItem);
            // Clearing first keeps the copy added in Page_Load from appearing twice.
            PlaceHolder1.Controls.Clear();
            PlaceHolder1.Controls.Add(viewManager.ShowUI(SelectedTab));
        }

        /// <summary>
        /// Cached after the first read; this requires the hosting page to be an Options page,
        /// otherwise the cast throws.
        /// </summary>
        private BaseRTSControl SelectedTab
        {
            get
            {
                if (_selectedTab == null)
                {
                    _selectedTab = ((Options)Page).SelectedTab;
                }
                return _selectedTab;
            }
        }

    }
}
