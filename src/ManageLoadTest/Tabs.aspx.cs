/*
 * Builds the tab strip for the load test design page and exposes two page methods that the browser
 * can call. OnInit adds five tabs before base initialization and marks the workload tab as
 * selected. Page_Load attaches the client-side tabClick handler and keeps the session alive.
 * Outside run time, it also loads the page script, hooks body unload to testUnload, and styles the
 * body. SetActiveTab records the chosen tab on the test's design load test. UnLock clears the
 * workload lock of the presenter held in the session and then unlocks the test.
 */
using System;
using System.Web.Services;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Base;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.Reporting;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public partial class Tabs : ManageLoadTestBase
    {
        /// <summary>
        /// This is the Value given to the one tab that OnInit marks Selected, so the workload tab
        /// is open on first load.
        /// </summary>
        public const string DefaultTab = "workload";
        protected string topologyContentStyle = "display:block";

        #region Events Handlers

        /// <summary>
        /// 
        ///     Event Name: Page_Load
        /// 
        ///     Description: Page Load event implementation.
        /// 
        ///     Input Parameters:
        /// 
        ///         sender - sender of the event
        ///         e - event parameters
        /// 
        ///     Return Value:
        /// 
        ///         void
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadTabStrip), Skins.Default);
            // The string is the name of a client-side function to call on tab selection, so it
            // must match a function defined in script on the page.
            TabsStrip1.OnClientTabSelected = "tabClick";
            EnableSessionKeepAlive();

            // At run time, the script include, the unload hook and the body styling are all
            // skipped, and only the skin, handler name and keep-alive apply.
            if (!LoadTestObject.Scheduler.IsRunTime)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "Tabs.aspx.js", ResolveUrl("~/ManageLoadTest/Tabs.aspx.js"));
                // testUnload runs in the browser whenever the user leaves or reloads the page.
                CurrentMaster.Body.Attributes["onunload"] = "javascript:testUnload()";
                CurrentMaster.Body.Style.Add("Background-color", "#efefef");
                CurrentMaster.Body.Style.Add("margin", "0");
            }
            
        }

        /// <summary>
        /// As a static WebMethod, this can be called from client script with no page instance. It
        /// stores the tab name exactly as given and returns it unchanged.
        /// </summary>
        [WebMethod]
        public static string SetActiveTab(int testID, string tabName)
        {
            var dlt = DesignLoadTestManager.GetDesignLoadTest(testID);
            dlt.ActiveTab = tabName;
            return tabName;
        }

        [WebMethod]
        public static void UnLock(int testID)
        {
            Presenter presenter;
            // TryGetValue leaves presenter null when this session holds no presenter for the test.
            // In that case the workload lock reset is skipped.
            TypedSession.DLTPresenters.TryGetValue(testID, out presenter);
            if (presenter != null)
                presenter.GetWorkloadPresenter().IsLocked = false;
            // This runs whether or not a session presenter was found, so the test is always
            // unlocked.
            Presenter.UnlockDesignLoadTest(testID);
        }

        #endregion Events Handlers

        /// <summary>
        /// The tabs are created before base.OnInit, so they exist before view state loads and
        /// postbacks are handled. The order of the Add calls is the order the tabs appear.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // The tab text and its tooltip use the same resource key, and Value is the identifier
            // that SetActiveTab stores.
            TabsStrip1.Tabs.Add(new RadTab(Translate("RadTabResource0.Text"))
            {
                Value = "general",
                ImageUrl = ConstImages.ChangeHostState,
                SelectedImageUrl = "/loadtest/Images/SVG/Selected/selected_change-status.svg",
                ToolTip = Translate("RadTabResource0.Text")
            });
            TabsStrip1.Tabs.Add(new RadTab(Translate("RadTabResource1.Text"))
            {
                Value = DefaultTab,
                Selected = true,
                ImageUrl = ConstImages.VuserGroups,
                SelectedImageUrl = "/loadtest/Images/SVG/Selected/selected_vuser-groups.svg",
                ToolTip = Translate("RadTabResource1.Text")
            });
            TabsStrip1.Tabs.Add(new RadTab(Translate("RadTabResource3.Text"))
            {
                Value = "monitors",
                ImageUrl = ConstImages.MonitorProfileOptionsIcon,
                SelectedImageUrl = "/loadtest/Images/SVG/Selected/selected_monitor.svg",
                ToolTip = Translate("RadTabResource3.Text")
            });
            TabsStrip1.Tabs.Add(new RadTab(Translate("RadTabResource4.Text"))
            {
                Value = "topology",
                ImageUrl = ConstImages.TopologyIcon,
                SelectedImageUrl = "/loadtest/Images/SVG/Selected/selected_topologies.svg",
                ToolTip = Translate("RadTabResource4.Text")
            });
            TabsStrip1.Tabs.Add(new RadTab(Translate("RadTabResource5.Text"))
            {
                Value = "diagnostics",
                ImageUrl = ConstImages.Diagnostics,
                SelectedImageUrl = "/loadtest/Images/SVG/Selected/selected_diagnostics.svg",
                ToolTip = Translate("RadTabResource5.Text")
            });
            base.OnInit(e);
        }
    }
}
