/*
 * Serves a hosts page: it lists hosts from the hosts presenter in a Telerik RadGrid and shows
 * details for the selected host in a tabbed pane under the grid, inside one splitter. OnInit
 * builds the tabs, and the base grid class calls GetListDataSource to bind rows. OnPreRender then
 * sets pane heights, rebinds, reselects the presenter's selected host, and refreshes tab URLs, tab
 * enablement, the description text and toolbar attributes in that order. Details about the
 * selected host come from the data keys of the grid's first selected item, while the commands act
 * through Presenter.SelectedHostId. Commands queue client script through IPC.AddJavaScriptCode,
 * wrapped in SetPageLoadActions.
 */
#region Import Table

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.PCS;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.QC.Common;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.UserSite.UserControls;
using IXVEVO.PC.Web.UI.WebControls;
using Telerik.Web.UI;

#endregion

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    /// <summary>
    /// Grid page control: it supplies its RadGrid, row data and column handling to
    /// iPCGridViewControl and adds host-specific tabs, toolbar and commands.
    /// </summary>
    public class ProjectHosts : iPCGridViewControl
    {
        /// <summary>
        /// View-type keys that SetColumns switches on to pick a column set.
        /// </summary>
        private const string ALL_HOSTS = "all";
        private const string CLOUD_HOSTS = "cloud";
        private const string REGULAR_HOSTS = "regular";
        private const string CUSTOM_FILTER = "custom";

        /// <summary>
        /// Pixels taken from the splitter height while the cloud host summary line is shown.
        /// </summary>
        private const int SUMMARY_LINE_HEIGHT = 46;

        /// <summary>
        /// Command names matched in ExecuteCommand against a toolbar button's CommandName or a menu
        /// item's Value.
        /// </summary>
        private const string REMOVE_HOST = "RemoveHost";
        private const string REBOOT_HOST = "Reboot";
        private const string CHECK_HOST = "Check";
        private const string RECONFIGURE_HOST = "Reconfigure";
        private const string PROVISIONING_REPORT = "ProvReport";
        private const string ADD_CLOUD_HOST = "AddCloudHost";
        private const string CONFIGURE_LOADRUNNER_AGENT = "LoadRunnerAgentConfiguration";
        /// <summary>
        /// Installation strings compared with the host's Installation value, both from grid data
        /// keys and from business-layer hosts.
        /// </summary>
        private const string UNIX = "Unix Load Generator";
        private const string WINDOWS_STANDALONE_LG = "Windows Standalone LG";

        /// <summary>
        /// Translation keys whose text DisabledToolTip appends to a tab tooltip.
        /// </summary>
        private const string UNIX_NOT_SUPPORTED = "NotSupportedForUnix";
        private const string STANDALONE_NOT_SUPPORTED = "NotSupportedForStandalone";
        private const string OFW_NOT_SUPPORTED = "NotSupportedForOFW";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ProjectHosts));
        /// <summary>
        /// Filled through the out parameter of Presenter.Get each time GetListDataSource runs.
        /// </summary>
        private IHostsTotals _totals;

        protected Telerik.Web.UI.RadToolBar toolbar;
        protected HtmlGenericControl filterHTMLWrapper;

        protected RadSplitter mainHostSplitter;
        protected RadPane RadpaneHostGrid;
        protected RadGrid list;
        protected RadSplitBar Radsplitbar4;
        protected RadPane Radpane5;

        protected HtmlGenericControl divTabStrip;
        protected TabStrip HostViews;

        protected RadMultiPage HostPages;
        protected RadPageView pageDescription;
        protected HtmlGenericControl divHostDescription;
        protected System.Web.UI.WebControls.Literal litHostDescription;

        protected RadPageView pageHostEventLog;
        protected EventLog EventLogControl;

        protected RadPageView pageInstPcComp;
        protected RadPageView pageInstalledPrograms;

        protected RadPageView pageProcesses;
        protected RadPageView pageServices;
        protected RadPageView pageCheckHostStatus;

        /// <summary>
        /// IsRebindInClient and the event log type are set before base.OnInit. SetTabStrip runs
        /// after it, so the tabs exist when UpdateViewTabState later finds them by translated text.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            IsRebindInClient = true;
            EventLogControl.EventLogType = Web.Model.Api.EventLogType.Host;
            base.OnInit(e);
            this.SetTabStrip();
        }

        /// <summary>
        /// Builds a span holding a link whose href clicks the given button on the client by its
        /// ClientID. For example, 5 and a button with ClientID "b1" give link text "5" that runs
        /// document.getElementById('b1').click().
        /// </summary>
        private static string PreperLink(int NumberToClick, System.Web.UI.WebControls.Button Control)
        {
            return string.Format("<span style='margin-left:28px'><a href=\"javascript:document.getElementById('{0}').click();\">{1}</a></span>", Control.ClientID, NumberToClick);
        }

        /// <summary>
        /// Reads the per-user HostPage aspect value. A missing or empty value counts as visible,
        /// and any other value goes through bool.Parse.
        /// </summary>
        private bool IsSummaryVisable
        {
            get
            {
                if (string.IsNullOrEmpty(((UserSettingsPageBase)IPC).UserSettings.GetAspectValue(Aspects.HostPage, "IsCloudHostSummaryVisable")))
                {
                    return true;
                }
                else
                {
                    return bool.Parse(((UserSettingsPageBase)IPC).UserSettings.GetAspectValue(Aspects.HostPage, "IsCloudHostSummaryVisable"));
                }
            }
        }

        /// <summary>
        /// Heights are set before base.OnPreRender, and the selected row is restored only after
        /// GridViewRebind, so the row exists to be selected. Tab state, the description and the
        /// toolbar all read the grid selection, so they come last.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            SetElementsHeight();
            base.OnPreRender(e);
            GridViewRebind();
            // A presenter id of -1 means no host is selected, so the grid keeps whatever selection
            // the rebind left.
            if (Presenter.SelectedHostId > -1)
            {
                SetSelectedRow("Id", Presenter.SelectedHostId.ToString());
            }
            updateHostViewsUrl();
            this.UpdateViewTabState();
            // Shows the presenter's host Description as literal markup when both the grid and the
            // presenter have a selection. Otherwise it shows a centered grey placeholder with the
            // translated NoItemSelected text.
            litHostDescription.Text = list.SelectedItems.Count > 0 && (Presenter.SelectedHostId > -1) ? Presenter.GetHost(Presenter.SelectedHostId).Description :
                                    string.Format("<div style='top: 35%; margin:auto; width:240px; position:relative; font-family: Arial; font-size: 35px; color: #cccccc; white-space: nowrap;'><p>{0}</p></div>"
                                    , Translate("NoItemSelected"));
            this.UpdateToolBarState();
        }

        /// <summary>
        /// Sizes the splitter from the view or client height, then splits it between the grid pane
        /// and the details pane. Example: template 9, ViewHeight 800, summary shown gives
        /// 800-57-46-36 = 661. With no stored grid height, the grid gets 661/2 = 330 and the
        /// details pane 661-330-19 = 312. Page views get 312-70 = 242, and the description div gets
        /// 208px.
        /// </summary>
        private void SetElementsHeight()
        {
            int cpHeight;
            int rpHeightValue = 0;
            int rpHeight;

            // Only template ID 9 takes its height from ViewHeight. Every other template parses
            // IPC.ClientHeight, and a value that fails to parse leaves 0.
            if (CurrentTemplate.ID == 9)
            {
                mainHostSplitter.Height = IsSummaryVisable ? ViewHeight - 57 - SUMMARY_LINE_HEIGHT - 36 : ViewHeight - 57 - 36;
            }
            else
            {
                int ipcPageClientHeight;
                int.TryParse(this.IPC.ClientHeight, out ipcPageClientHeight);
                // Example: client height 900 gives 900-71-41-57-46-36 = 649 with the summary
                // shown, or 695 with it hidden.
                mainHostSplitter.Height = IsSummaryVisable ? ipcPageClientHeight - 71 - 41 - 57 - SUMMARY_LINE_HEIGHT - 36 : ipcPageClientHeight - 71 - 41 - 57 - 36;
            }
            cpHeight = (int)mainHostSplitter.Height.Value;
            rpHeight = (int)RadpaneHostGrid.Height.Value;

            // The split is computed only while the details pane is expanded. A collapsed pane
            // leaves both panes at their current heights.
            if (!Radpane5.Collapsed)
            {
                // A grid pane with no positive height yet gets half the splitter.
                if (rpHeight <= 0)
                {
                    rpHeight = cpHeight / 2;
                }
                rpHeightValue = cpHeight - rpHeight - 19;
                // Heights are assigned only when positive, so a very small splitter leaves earlier
                // heights in place.
                if (rpHeightValue > 0)
                {
                    Radpane5.Height = rpHeightValue;
                }
                if (rpHeight > 0)
                {
                    RadpaneHostGrid.Height = rpHeight;
                }

                // Subtracts 70 more from the details pane for the tab strip area. The description
                // div is another 34px shorter than the page views.
                int realHeight = rpHeightValue - 60 - 10;
                if (realHeight > 0)
                {
                    divHostDescription.Style.Add("height", (realHeight - 34) + "px");
                    pageDescription.Height = realHeight;
                    pageHostEventLog.Height = realHeight;

                    pageInstPcComp.Height = realHeight;
                    pageInstalledPrograms.Height = realHeight;

                    pageProcesses.Height = realHeight;
                    pageServices.Height = realHeight;
                    pageCheckHostStatus.Height = realHeight;
                }
            }

        }

        /// <summary>
        /// Enables detail tabs by the selected host's kind. Description and event log need only a
        /// selection. Components and check status exclude Unix and OFW hosts. Installation,
        /// processes and services exclude Unix, standalone Windows and OFW hosts.
        /// </summary>
        private void UpdateViewTabState()
        {
            bool isHostSelected = HostID > -1;
            bool isUnixHost = isUnixHostF();
            // Counts Unix hosts as standalone too, so a single flag disables the tabs that neither
            // kind supports.
            bool isStandaloneHost = isUnixHost || isStandaloneHostF();
            bool ofwHost = isOFWHost();
            // Tabs are found by the same translated text SetTabStrip gave them, so the two must
            // use the same keys.
            RadTab tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("ViewHostDescription"));
            tab.Enabled = isHostSelected;

            tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("ViewHostComponents"));
            tab.Enabled = isHostSelected && !isUnixHost && !ofwHost;
            // A standalone Windows host gets the plain tab text as tooltip. Any other host gets
            // DisabledToolTip, which adds a Unix or OFW note, or nothing for a regular Windows
            // host.
            tab.ToolTip = isStandaloneHostF() ? Translate(tab.Text) : DisabledToolTip(Translate(tab.Text));

            tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("ViewHostEventLog"));
            tab.Enabled = isHostSelected;

            tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("ViewHostInstallation"));
            tab.Enabled = isHostSelected && !isStandaloneHost && !ofwHost;
            tab.ToolTip = DisabledToolTip(Translate(tab.Text));

            tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("ViewHostProcesses"));
            tab.Enabled = isHostSelected && !isStandaloneHost && !ofwHost;
            tab.ToolTip = DisabledToolTip(Translate(tab.Text));

            tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("ViewHostServices"));
            tab.Enabled = isHostSelected && !isStandaloneHost && !ofwHost;
            tab.ToolTip = DisabledToolTip(Translate(tab.Text));

            tab = HostViews.CurrTabStrip.Tabs.FindTabByText(Translate("CheckHostStatus"));
            tab.Enabled = isHostSelected && !isUnixHost && !ofwHost;
            tab.ToolTip = DisabledToolTip(Translate(tab.Text));

            // With no page view chosen yet, the first page and the first tab are selected together
            // so they stay in step.
            if (HostPages.SelectedIndex == -1)
            {
                this.HostPages.SelectedIndex = 0;
                this.HostViews.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Links the tab strip to the multipage through its UniqueID and points each tab at its
        /// page view's UniqueID. The array order is the display order, and the description tab
        /// starts selected.
        /// </summary>
        private void SetTabStrip()
        {
            this.HostViews.CurrTabStrip.MultiPageID = this.HostPages.UniqueID;

            RadTab tabDescription = new RadTab(Translate("ViewHostDescription"))
            {
                PageViewID = this.pageDescription.UniqueID,
                Selected = true,
            };

            RadTab tabEventLog = new RadTab(Translate("ViewHostEventLog"))
            {
                PageViewID = this.pageHostEventLog.UniqueID,
            };

            RadTab tabInstPcComp = new RadTab(Translate("ViewHostComponents"))
            {
                PageViewID = this.pageInstPcComp.UniqueID,
            };

            RadTab tabInstalledPrograms = new RadTab(Translate("ViewHostInstallation"))
            {
                PageViewID = this.pageInstalledPrograms.UniqueID,
            };

            RadTab tabHostProcesses = new RadTab(Translate("ViewHostProcesses"))
            {
                PageViewID = this.pageProcesses.UniqueID,
            };

            RadTab tabHostServices = new RadTab(Translate("ViewHostServices"))
            {
                PageViewID = this.pageServices.UniqueID,
            };

            RadTab tabCheckHostStatus = new RadTab(Translate("CheckHostStatus"))
            {
                PageViewID = this.pageCheckHostStatus.UniqueID,
            };

            this.HostViews.Tabs = new RadTab[] { tabDescription, tabEventLog, tabInstPcComp, tabInstalledPrograms, tabHostProcesses, tabHostServices, tabCheckHostStatus };
        }

        /// <summary>
        /// Sets each page view's ContentUrl from its hostPageURL attribute. Every page except
        /// description and event log gets the selected host appended, e.g. "X.aspx" and host "lg 1"
        /// give "X.aspx?hostName=lg+1&amp;entity=LabHost". With no selection, UrlEncode(null)
        /// yields null and hostName is left empty.
        /// </summary>
        private void updateHostViewsUrl()
        {
            foreach (RadPageView pv in this.HostPages.PageViews)
            {
                string pageURL = pv.Attributes["hostPageURL"];
                pv.ContentUrl = "";

                // These two pages are matched by a substring of the UniqueID, so the control IDs
                // must keep containing those names.
                if (!pv.UniqueID.Contains("pageDescription") && !pv.UniqueID.Contains("pageHostEventLog"))
                {
                    pageURL += string.Format("?hostName={0}&entity=LabHost", HttpUtility.UrlEncode(this.HostName));
                }
                pv.ContentUrl = pageURL;
            }

            // Publishes the selected host name as a global client variable. A fresh Guid key means
            // every call registers a new block rather than replacing one.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), "var selectedHostName = '" + HttpUtility.JavaScriptStringEncode(this.HostName) + "';", true);
        }

        protected override RadGrid GridViewControl
        {
            get
            {
                return list;
            }
        }

        public override string GridRadPaneId
        {
            get
            {
                return RadpaneHostGrid.ID;
            }
        }

        /// <summary>
        /// Gets hosts and totals from the presenter and converts them into a DataTable for the
        /// grid. A persisted page index is applied only if it is below the grid's current
        /// PageCount. VirtualItemCount is set to the full row count.
        /// </summary>
        protected override object GetListDataSource()
        {
            DataTable dt = IPC.DataHelper.GetDataTableFromCollection<IHost>(Presenter.Get(out _totals));
            GridSettingsCollection gridSettings = TypedSession.UserSiteGridPersonalization.GetGridState(Web.Presentation.Layout.ItemType.Host);

            if (gridSettings != null)
            {
                int currentPageIndex = gridSettings.CurrentPageIndex;
                if (this.GridViewControl.MasterTableView.PageCount > currentPageIndex)
                {
                    this.GridViewControl.MasterTableView.CurrentPageIndex = currentPageIndex;
                }
            }
            this.GridViewControl.MasterTableView.VirtualItemCount = dt.Rows.Count;

            // Sets IsEmptyDataSourceGrid, which makes the template helpers below return a
            // placeholder instead of reading row columns.
            if (dt.Rows.Count == 0)
            {
                IsEmptyDataSourceGrid = true;
            }

            return dt;
        }

        /// <summary>
        /// Template helper: returns the row's StateHtml column as prebuilt markup, or a
        /// non-breaking-space placeholder when the row is missing or the grid is empty.
        /// </summary>
        protected string SetHostStatusIcon(object hostObj)
        {
            DataRowView rowHost = hostObj as DataRowView;
            string result = "&nbsp";
            if (rowHost != null && !IsEmptyDataSourceGrid)
            {
                result = rowHost["StateHtml"].ToString();
            }

            return result;
        }

        /// <summary>
        /// Same pattern for the RunTimeStateHtml column.
        /// </summary>
        protected string SetHostRunTimeState(object hostObj)
        {
            DataRowView rowHost = hostObj as DataRowView;
            string result = "&nbsp";
            if (rowHost != null && !IsEmptyDataSourceGrid)
            {
                result = rowHost["RunTimeStateHtml"].ToString();
            }

            return result;
        }

        /// <summary>
        /// Same pattern for the PurposeHtml column.
        /// </summary>
        protected string SetHostPurposeIcon(object hostObj)
        {
            DataRowView rowHost = hostObj as DataRowView;
            string result = "&nbsp;";
            if (rowHost != null && !IsEmptyDataSourceGrid)
            {
                result = rowHost["PurposeHtml"].ToString();
            }

            return result;
        }

        /// <summary>
        /// Same pattern for the HostTaskHtml column.
        /// </summary>
        protected string SetHostTaskIcon(object hostObj)
        {
            DataRowView rowHost = hostObj as DataRowView;
            string result = "&nbsp;";
            if (rowHost != null && !IsEmptyDataSourceGrid)
            {
                result = rowHost["HostTaskHtml"].ToString();
            }

            return result;
        }

        /// <summary>
        /// A null row falls to the public text. A present row must hold a boolean IsPrivateHost,
        /// because the cast has no fallback.
        /// </summary>
        protected string SetPrivacyType(object hostObj)
        {
            DataRowView rowHost = hostObj as DataRowView;
            if (rowHost != null && (bool)rowHost["IsPrivateHost"])
            {
                return Translate("PrivateHost");
            }
            else
            {
                return Translate("PublicHost");
            }
        }

        /// <summary>
        /// Name data key of the first selected grid item, or null with no selection. Name, Id,
        /// Installation and IsOFW must be among the grid's data keys for these properties to work.
        /// </summary>
        protected string HostName
        {
            get
            {
                return list.SelectedItems.Count > 0 ? ((GridEditableItem)(GridDataItem)list.SelectedItems[0]).GetDataKeyValue("Name").ToString() : null;
            }
        }

        /// <summary>
        /// Id data key of the first selected item, or -1 with no selection.
        /// </summary>
        protected int HostID
        {
            get
            {
                return list.SelectedItems.Count > 0 ? Convert.ToInt32(((GridEditableItem)(GridDataItem)list.SelectedItems[0]).GetDataKeyValue("Id")) : -1;
            }
        }

        private string HostInstallation
        {
            get
            {
                return list.SelectedItems.Count > 0 ? ((GridEditableItem)(GridDataItem)list.SelectedItems[0]).GetDataKeyValue("Installation").ToString() : null;
            }
        }

        /// <summary>
        /// IsOFW data key as text, so a boolean key reads "True" or "False" for isOFWHost to
        /// compare.
        /// </summary>
        private string HostIsOFW
        {
            get
            {
                return list.SelectedItems.Count > 0 ? ((GridEditableItem)(GridDataItem)list.SelectedItems[0]).GetDataKeyValue("IsOFW").ToString() : null;
            }
        }

        /// <summary>
        /// Toolbar buttons and menu items both route into ExecuteCommand, through CommandName and
        /// Value respectively.
        /// </summary>
        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            RadToolBarButton btnSender = e.Item as RadToolBarButton;
            ExecuteCommand(btnSender.CommandName);
        }

        protected void RadMenu1_ItemClick(object sender, RadMenuEventArgs e)
        {
            ExecuteCommand(e.Item.Value);
        }

        /// <summary>
        /// Runs a named host command and refreshes the web part. Client scripts are encoded twice:
        /// once for the inner JavaScript literals and again as the string argument to
        /// SetPageLoadActions. Unknown names, the provisioning report and add cloud host do nothing
        /// here.
        /// </summary>
        protected void ExecuteCommand(string commandName)
        {
            switch (commandName)
            {
                case REMOVE_HOST:
                    RemoveHost();
                    CurrentWebPart.OnRefreshHandler();
                    break;
                case REBOOT_HOST:
                    RebootHost();
                    CurrentWebPart.OnRefreshHandler();
                    break;
                case CHECK_HOST:
                    // The check runs before the refresh. An empty URI, returned when no host is
                    // selected or the host is not eligible, is still passed to
                    // openCheckHostWindow.
                    string checkHostURI = CheckHost();
                    CurrentWebPart.OnRefreshHandler();
                    string checkHostScript = string.Format("openCheckHostWindow('{0}', '{1}');", HttpUtility.JavaScriptStringEncode(HostName), HttpUtility.JavaScriptStringEncode(checkHostURI));
                    IPC.AddJavaScriptCode(string.Format("SetPageLoadActions(\"{0}\");", HttpUtility.JavaScriptStringEncode(checkHostScript)));
                    break;
                case RECONFIGURE_HOST:
                    // Cloud hosts are skipped entirely, with no refresh and no script. For other
                    // hosts the web part refreshes on success and on failure alike.
                    if (!Presenter.GetHost(Presenter.SelectedHostId).IsCloudHost)
                    {
                        try
                        {
                            Presenter.ReconfigureHost();
                            CurrentWebPart.OnRefreshHandler();
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged with only the exception message, and the user
                            // sees FailedOperation with a generic text naming the host.
                            _logger.Error(string.Format("Failed to reconfigure Host. reason:{0}", ex.Message));
                            CurrentWebPart.OnRefreshHandler();
                            string errorMessage = string.Format("Failed to reconfigure Host {0}. Check log files for more details", this.HostName);
                            string FailedOrchNoteTerminateJavaScript = string.Format("FailedOperation('{0}');", HttpUtility.JavaScriptStringEncode(errorMessage));
                            IPC.AddJavaScriptCode(string.Format("SetPageLoadActions(\"{0}\");", HttpUtility.JavaScriptStringEncode(FailedOrchNoteTerminateJavaScript)));
                        }
                    }
                    break;
                case CONFIGURE_LOADRUNNER_AGENT:
                    CurrentWebPart.OnRefreshHandler();
                    // The dialog check decides which client function receives the host name and
                    // id. The id is an int, so it is written without encoding.
                    if (verifyHost(HostID))
                    {
                        string openCredentialsForLoadRunnerAgentWindowScript = string.Format("openCredentialsForLoadRunnerAgentWindow('{0}', '{1}');", HttpUtility.JavaScriptStringEncode(this.HostName), this.HostID);
                        IPC.AddJavaScriptCode(string.Format("SetPageLoadActions(\"{0}\");", HttpUtility.JavaScriptStringEncode(openCredentialsForLoadRunnerAgentWindowScript)));
                    }
                    else
                    {
                        string openCredentialsForLoadRunnerAgentWindowScript = string.Format("doNotOpenCredentialsForLoadRunnerAgentWindow('{0}', '{1}');", HttpUtility.JavaScriptStringEncode(this.HostName), this.HostID);
                        IPC.AddJavaScriptCode(string.Format("SetPageLoadActions(\"{0}\");", HttpUtility.JavaScriptStringEncode(openCredentialsForLoadRunnerAgentWindowScript)));
                    }
                    break;
                case PROVISIONING_REPORT:
                case ADD_CLOUD_HOST:
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates a credentials dialog object only to call its host validation for the given id.
        /// </summary>
        private bool verifyHost(int hostID)
        {
            CredentialsForLoadRunnerAgent credentialsDialog = new CredentialsForLoadRunnerAgent();
            return credentialsDialog.IsHostValidForLoadRunnerAgent(hostID);
        }

        /// <summary>
        /// Maps a business-layer host's Installation string to an installation type, e.g. "Windows
        /// Standalone LG" to StandaloneWindows. Any unmatched string becomes Windows.
        /// </summary>
        private static HostInstallationType GetHostInstallationType(IXVEVO.PC.BL.Hosts.IHost blHost)
        {
            switch (blHost.Installation)
            {
                case UNIX: return HostInstallationType.UNIX;
                case WINDOWS_STANDALONE_LG: return HostInstallationType.StandaloneWindows;
                default: return HostInstallationType.Windows;
            }
        }

        /// <summary>
        /// Removes the presenter's selected host only when it is idle or its termination failed.
        /// The id goes in a one-item list along with the host's cloud flag.
        /// </summary>
        private void RemoveHost()
        {
            if (Presenter.SelectedHostId == -1)
            {
                _logger.Warn("Host is not selected");
                return;
            }
            IHost host = Presenter.GetHost(Presenter.SelectedHostId);
            if (host.IsHostIdle || host.IsHostTerminationFailed)
            {
                IList<int> hostIdList = new List<int>();
                hostIdList.Add(Presenter.SelectedHostId);
                Presenter.RemoveHost(host.IsCloudHost, hostIdList);
            }
        }

        /// <summary>
        /// Reboots only idle hosts that are not cloud hosts. Presenter.Reboot takes no id argument.
        /// </summary>
        private void RebootHost()
        {
            if (Presenter.SelectedHostId == -1)
            {
                _logger.Warn("Host is not selected");
                return;
            }

            var host = Presenter.GetHost(Presenter.SelectedHostId);
            if (host.IsHostIdle && !host.IsCloudHost)
            {
                Presenter.Reboot();
            }
        }

        /// <summary>
        /// Returns the check URI from the presenter, or an empty string. It checks idle hosts, and
        /// cloud hosts whose provisioning failed on checks even when they are not idle. The
        /// selection test uses the grid's HostID, and the host looked up is
        /// Presenter.SelectedHostId.
        /// </summary>
        private string CheckHost()
        {
            if (HostID == -1)
            {
                _logger.Error("Host is not selected");
                return "";
            }

            var host = Presenter.GetHost(Presenter.SelectedHostId);
            if (host.IsHostIdle)
            {
                return Presenter.Check();
            }
            else if (host.IsCloudHost && host.IsHostProvisionFailedOnALMChecks)
            {
                return Presenter.Check();
            }

            return "";
        }

        /// <summary>
        /// Fetched from the page's presenter on every access, which requires IPC to be an
        /// iPCPersistPage.
        /// </summary>
        private IHostsPresenter Presenter
        {
            get { return ((iPCPersistPage)IPC).Presenter.GetHostsPresenter(); }
        }

        /// <summary>
        /// Toolbar buttons are taken by fixed position 0 to 9, so the toolbar markup must keep this
        /// item order.
        /// </summary>
        private RadToolBarButton AddHostToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[0]);
            }
        }

        private RadToolBarButton AddCloudHostToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[1]);
            }
        }

        private RadToolBarButton RemoveHostToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[2]);
            }
        }

        private RadToolBarButton CheckHostToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[3]);
            }
        }

        private RadToolBarButton RebootToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[4]);
            }
        }

        private RadToolBarButton DataProcessorQueue
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[5]);
            }
        }

        private RadToolBarButton ChangeStatusToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[6]);
            }
        }

        private RadToolBarButton ReconfigureHostToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[7]);
            }
        }

        private RadToolBarButton ProvReportToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[8]);
            }
        }

        private RadToolBarButton ConfigureLoadRunnerAgentToolBar
        {
            get
            {
                return ((RadToolBarButton)toolbar.Items[9]);
            }
        }

        /// <summary>
        /// Writes the presenter's permissions onto the toolbar as "True"/"False" attributes. For a
        /// selected host it marks whether the host is a cloud host and stores the cloud request id
        /// on the provisioning report button. It then sets command arguments and icons.
        /// </summary>
        private void UpdateToolBarState()
        {
            this.toolbar.Attributes.Add("IsAllowDeleteCloudHost", Presenter.Permissions.IsAllowDeleteCloudHost.ToString());
            this.toolbar.Attributes.Add("IsAllowDeleteHost", Presenter.Permissions.IsAllowDeleteHost.ToString());
            this.toolbar.Attributes.Add("IsAllowCreateHost", Presenter.Permissions.IsAllowCreateHost.ToString());
            this.toolbar.Attributes.Add("IsAllowCheckHost", Presenter.Permissions.IsAllowCheckHost.ToString());
            this.toolbar.Attributes.Add("IsAllowRebootHost", Presenter.Permissions.IsAllowRebootHost.ToString());
            this.toolbar.Attributes.Add("IsAllowChangeHostStatus", Presenter.Permissions.IsAllowChangeHostStatus.ToString());
            this.toolbar.Attributes.Add("IsAllowProvisionCloudHost", Presenter.Permissions.IsAllowProvisionCloudHost.ToString());

            if (Presenter.SelectedHostId > 0)
            {
                IHost host = Presenter.GetHost(Presenter.SelectedHostId);
                // A host counts as cloud when its Source equals the cloud host source list name.
                // Only then does the report button get a RequestID.
                bool cloudHost = host.Source.Equals(QCListNames.ListNames.HOST_SOURCE_CLOUD);
                if (cloudHost)
                {
                    this.ProvReportToolBar.Attributes["RequestID"] = host.CloudRequestId;
                }

                this.RemoveHostToolBar.Attributes["IsCloudHost"] = cloudHost ? "1" : "0";
            }

            // Buttons not tied to a host get "NONE". Add host gets "NewHosts".
            this.DataProcessorQueue.CommandArgument = "NONE";
            this.ProvReportToolBar.CommandArgument = "NONE";
            this.AddCloudHostToolBar.CommandArgument = "NONE";
            this.toolbar.Attributes["CurrentWebPart"] = ((BaseWebPart)this.CurrentWebPart).WebPartID;
            this.AddHostToolBar.CommandArgument = "NewHosts";

            // Host-specific buttons get the selected name, and change-status gets the id. With no
            // grid selection their arguments are left unchanged.
            if (HostName != null)
            {
                RemoveHostToolBar.CommandArgument = HostName;
                CheckHostToolBar.CommandArgument = HostName;
                RebootToolBar.CommandArgument = HostName;
                ChangeStatusToolBar.CommandArgument = HostID.ToString();
                ReconfigureHostToolBar.CommandArgument = HostName;
                ConfigureLoadRunnerAgentToolBar.CommandArgument = HostName;
            }

            SetImage(AddHostToolBar, ConstImages.CreateNew);
            SetImage(RemoveHostToolBar, ConstImages.Delete);
            SetImage(CheckHostToolBar, ConstImages.CheckHost);
            SetImage(RebootToolBar, ConstImages.RebootHost);
            SetImage(DataProcessorQueue, ConstImages.DataProcessorQueue);
            SetImage(ChangeStatusToolBar, ConstImages.ChangeHostState);
            SetImage(ReconfigureHostToolBar, ConstImages.ReconfigureHostState);
            SetImage(ProvReportToolBar, ConstImages.PrivisionReport);
            SetImage(AddCloudHostToolBar, ConstImages.PrivisionHosts);
            SetImage(ConfigureLoadRunnerAgentToolBar, ConstImages.ReconfigureHostState);

        }

        /// <summary>
        /// True only when a host is selected and its Installation is exactly the Unix string.
        /// </summary>
        private bool isUnixHostF()
        {
            return HostInstallation != null && HostInstallation.Equals(UNIX);
        }

        /// <summary>
        /// True only when a host is selected and its Installation is exactly the standalone Windows
        /// string.
        /// </summary>
        private bool isStandaloneHostF()
        {
            return HostInstallation != null && HostInstallation.Equals(WINDOWS_STANDALONE_LG);
        }

        /// <summary>
        /// True only when a host is selected and its IsOFW key reads "True".
        /// </summary>
        private bool isOFWHost()
        {
            return HostIsOFW != null && HostIsOFW.Equals("True");
        }

        /// <summary>
        /// Appends at most one translated note, checked as Unix first, then standalone, then OFW.
        /// For example, "Processes" on a Unix host becomes "Processes" plus a space and the
        /// NotSupportedForUnix text. A regular Windows host gets the tooltip unchanged.
        /// </summary>
        private string DisabledToolTip(string enabledTooltip)
        {
            StringBuilder sbToolTip = new StringBuilder(enabledTooltip);
            if (isUnixHostF())
            {
                sbToolTip.Append(" " + Translate(UNIX_NOT_SUPPORTED));
            }
            else if (isStandaloneHostF())
            {
                sbToolTip.Append(" " + Translate(STANDALONE_NOT_SUPPORTED));
            }
            else if (isOFWHost())
            {
                sbToolTip.Append(" " + Translate(OFW_NOT_SUPPORTED));
            }

            return sbToolTip.ToString();
        }

        /// <summary>
        /// Column names chosen by SetColumns for a view type.
        /// </summary>
        private HashSet<string> selectedColumns;

        /// <summary>
        /// The regular view drops LogicalName and adds LoadRunnerAgentUser. The cloud view adds
        /// CloudTemplate, CloudHostIdentifier and CloudRequestId. Any other view type, including
        /// the custom one, leaves the previous set as it was.
        /// </summary>
        private void SetColumns(string viewType)
        {
            switch (viewType)
            {
                case ALL_HOSTS:
                    selectedColumns = new HashSet<string>()
                    {   
                        "Source",
                        "Name",
                        "LogicalName",
                        "Purpose",
                        "State",
                        "RunTimeState",
                        "Location",
                        "Attributes",
                        "Priority",
                        "IsPrivateHost",
                        "ActiveReservation", 
                    };
                    break;
                case REGULAR_HOSTS:
                    selectedColumns = new HashSet<string>()
                    {   
                        "Source",
                        "Name",
                        "Purpose",
                        "State",
                        "RunTimeState",
                        "Location",
                        "Attributes",
                        "Priority",
                        "IsPrivateHost",
                        "ActiveReservation",
                        "LoadRunnerAgentUser",
                    };
                    break;
                case CLOUD_HOSTS:
                    selectedColumns = new HashSet<string>()
                    {        
                        "Source",
                        "Name",
                        "LogicalName",
                        "Purpose",
                        "State",
                        "RunTimeState",
                        "Location",
                        "Attributes",
                        "CloudTemplate",
                        "Priority",
                        "IsPrivateHost",
                        "ActiveReservation",
                        "CloudHostIdentifier",
                        "CloudRequestId"                        
                    };
                    break;
            }
        }

        /// <summary>
        /// Returns a new one-item list naming the Source column on every call.
        /// </summary>
        protected override IList<string> ExludeList
        {
            get
            {
                return new string[] { "Source" };
            }
        }

        /// <summary>
        /// Declares the web part's selected columns as a client array, e.g. Name and State give var
        /// customSelectedColumns = ['Name','State'];. An empty selection gives [''], because Join
        /// of nothing is empty.
        /// </summary>
        protected override void SetColumnsVisibility()
        {
            string selectedColumnsDeclaration = string.Format("var customSelectedColumns = ['{0}'];", string.Join("','", CurrentWebPart.SelectedColumns.ToArray<string>()));
            ScriptManager.RegisterStartupScript(Page, this.GetType(), Guid.NewGuid().ToString(), selectedColumnsDeclaration, true);
        }

        protected string SetHostSourceIcon(object dataItem)
        {
            DataRowView rowHost = dataItem as DataRowView;
            string result = "&nbsp;";

            if (rowHost != null && !IsEmptyDataSourceGrid)
            {
                result = rowHost["SourceHtml"].ToString();
            }

            return result;
        }

        /// <summary>
        /// Builds a link that opens the AddHost dialog in update mode for the row's host id, in a
        /// 740 by 540 window. The host name is HTML-encoded as the link text, and empty or missing
        /// rows get a placeholder.
        /// </summary>
        protected string GetLink(object hostrowObj)
        {
            DataRowView rowHost = hostrowObj as DataRowView;
            string result = "&nbsp;";

            if (rowHost != null && !IsEmptyDataSourceGrid)
            {
                var id = rowHost["Id"].ToString();
                var hostName = rowHost["Name"].ToString();
                var clickJS = String.Format("openRadWindowAndReturnRadWnd('./Dialogs/AddHost.aspx?action=U&HostId={0}', 'TestingHost', 740, 540, false, false, onCloseRefreshActiveView);", id);

                result = string.Format("<a href=\"javascript:{0}\">{1}</a>", clickJS, HttpUtility.HtmlEncode(hostName));
            }

            return result;
        }
    }
}
