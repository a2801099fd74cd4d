/*
 * Master page that shows the load generator hosts of one run in a Telerik grid and lets the user
 * connect or disconnect them. Page_Load reads the run id from the request, registers scripts and
 * skins, and hooks the grid's NeedDataSource. When the grid needs data, RefreshData raises
 * OnNeedDataSource so the content page can supply the full host list, then cuts out the slice for
 * the grid's current page. Toolbar clicks act on the selected rows' names and then rebind. The
 * grid's filter expression is kept in ViewState across postbacks, and public methods build the
 * sorted status, platform and host values used for filtering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs;
using Telerik.Web.UI;

using IXVEVO.PC.Framework;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Models;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.LTOP.Proxy;
using IXVEVO.PC.Model;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Common.Interfaces.Online;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
    public partial class OnlineHostAjaxTemplate : System.Web.UI.MasterPage
    {
        #region Fields
        #region ILTLogger
        /// <summary>
        /// Static, so every instance of the template writes to one logger.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineHostAjaxTemplate));
        #endregion

        /// <summary>
        /// Run id for this request, set in Page_Load; stays 0 when the request has no usable runID.
        /// Used by connect, disconnect and the parameterless GetLTOPOnlineProxy.
        /// </summary>
        private int _runId;

        #endregion

        #region Page and Control Life Cycle

        /// <summary>
        /// This event raised before DataSource control bound to its data (before the page bound to database)
        /// </summary>
        /// <remarks>
        /// Here you can pass your the parameters you would like to pass to the Select method of DataSource
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // avoid ajax loader display
            var masterPage = Master as CleanAjaxTemplate;
            // The cast yields null when the outer master is not a CleanAjaxTemplate, and the
            // loader setting is then left alone.
            if (masterPage != null)
            {
                masterPage.LoaderDisabled = true;
            }
            PageHeaderManager.RegisterJavascriptInclude(Page, "OnlineHostAjaxTemplate.Master.js", ResolveUrl("~/Templates/OnlineHostAjaxTemplate.Master.js"));

            PageHeaderManager.RegisterJavascriptInclude(Page, "WindowOperations.js", ResolveUrl("~/JS/WindowOperations.js"));


            // Registers the skin for each of the four Telerik control types this template uses.
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadGrid));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadToolBar));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadWindow));
            TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadComboBox));


            // int.TryParse writes 0 on failure, so a missing or non-numeric runID such as "abc"
            // gives _runId 0 and the hidden field "0".
            int.TryParse(Request["runID"], out _runId);
            hidRunID.Value = _runId.ToString();

            // The grid raises NeedDataSource whenever it rebinds, which routes into RefreshData.
            HostsGrid.NeedDataSource += HostsGrid_NeedDataSource;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The current filter is saved to ViewState before Rebind so that RefreshUI_Click can
            // apply it again on a later postback.
            FilterExpression = HostsGrid.MasterTableView.FilterExpression;
            HostsGrid.MasterTableView.Rebind();
        }

        #endregion

        #region Public Access And Properties


        /// <summary>
        /// These three properties expose toolbar buttons so content pages can change them directly.
        /// </summary>
        public RadToolBarButton AddHostRadToolBarButton
        {
            get { return tbbAddHost; }
        }
        
        public RadToolBarButton DisconnectRadToolBarButton
        {
            get { return tbbDisconnect; }
        }
        
        public RadToolBarButton ConnectRadToolBarButton
        {
            get { return tbbConnect; }
        }

        /// <summary>
        /// Defines the hosts grid filter expression
        /// </summary>
        /// <remarks>
        /// This expression is useful in cases where the host grid should be displayed with filters and after
        /// a refresh, or an auto refresh we need to filter the previously selected rows again
        /// </remarks>
        public string FilterExpression
        {
            get
            {
                // Returns an empty string until a filter has been stored.
                if (ViewState["FilterExpression"] != null)
                    return ViewState["FilterExpression"].ToString();
                return string.Empty;
            }
            set
            {
                this.ViewState["FilterExpression"] = value;
            }
        }

        /// <summary>
        /// Reads 0 before Page_Load has run or when parsing failed.
        /// </summary>
        public int RunId
        {
            get
            {
                return _runId;
            }
        }

        #endregion

        #region Load Generator Grid Operations

        protected void HostsGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            RefreshData();
        }

        private void RefreshData()
        {
            _logger.Entry("RefreshData");
            HostDetailsNeedDataSourceEventArgs ea = new HostDetailsNeedDataSourceEventArgs();
            // The content page's handlers are expected to fill ea.DataSource with the whole host
            // list. The event starts with an empty delegate, so raising it with no subscribers
            // does not throw.
            OnNeedDataSource(this, ea);

            // Worked example with 25 hosts and PageSize 10. Page index 1 starts at 10, and since
            // 25 > 20 it takes 10 rows. Page index 2 starts at 20, and since 25 > 30 is false it
            // takes 25 - 20 = 5 rows.
            if (ea.DataSource.Count > HostsGrid.CurrentPageIndex * HostsGrid.PageSize)
            {
                HostsGrid.DataSource = ea.DataSource.GetRange(HostsGrid.CurrentPageIndex * HostsGrid.PageSize, ea.DataSource.Count > HostsGrid.CurrentPageIndex * HostsGrid.PageSize + HostsGrid.PageSize ? HostsGrid.PageSize : ea.DataSource.Count - HostsGrid.CurrentPageIndex * HostsGrid.PageSize);
            }
            else
            {
                // The page index lies past the end of the data, for example page 3 would start at
                // 30, so the grid is given an empty list.
                HostsGrid.DataSource = new List<OnlineLoadGeneratorData>();
            }
            _logger.Exit("RefreshData");
        }

        /// <summary>
        /// A method to be implemented by the Page to populate the RadToolbar extra buttons (For example Terminal Services/Add Host buttons)
        /// </summary>
        protected virtual void GetCustomExtraToolbarButtons()
        {
            // Intentionally empty
        }

        /// <summary>
        /// Maps a host status to localized display text. ADDING is shown with the N/A text, and any
        /// value not listed gets the NotValid text.
        /// </summary>
        private string TranslateStatus(OnlineLoadGeneratorData.HostStatus key)
        {
            switch (key)
            {
                case OnlineLoadGeneratorData.HostStatus.ADDING:
                    return Resources.HostStatus_NA;
                case OnlineLoadGeneratorData.HostStatus.DOWN:
                    return Resources.HostStatus_Down;
                case OnlineLoadGeneratorData.HostStatus.INIT:
                    return Resources.HostStatus_Init;
                case OnlineLoadGeneratorData.HostStatus.DISCONNECTING:
                    return Resources.HostStatus_Disconnecting;
                case OnlineLoadGeneratorData.HostStatus.READY:
                    return Resources.HostStatus_Ready;
                case OnlineLoadGeneratorData.HostStatus.BUSY:
                    return Resources.HostStatus_Busy;
                case OnlineLoadGeneratorData.HostStatus.ACTIVE:
                    return Resources.HostStatus_Active;
                case OnlineLoadGeneratorData.HostStatus.FAILED:
                    return Resources.HostStatus_Failed;
                default:
                    return Resources.HostStatus_NotValid;
            }
        }

        /// <summary>
        /// Builds (display text, enum name) pairs sorted by the translated text.
        /// </summary>
        public IList<KeyValuePair<string, string>> GetStatusFilterValues()
        {

            SortedList<string, KeyValuePair<string, string>> sortedList = new SortedList<string, KeyValuePair<string, string>>();
            foreach (var enumValue in Enum.GetValues(typeof(OnlineLoadGeneratorData.HostStatus)))
            {
                string statusStr = TranslateStatus((OnlineLoadGeneratorData.HostStatus)enumValue);
                string keyName = statusStr;
                // When two statuses translate to the same text, each later one gets trailing
                // spaces added to its key until the key is unique. For example, a second "Ready"
                // becomes "Ready ". Both entries are kept, and the pair still carries the
                // untrimmed text.
                while (sortedList.Keys.Contains(keyName))
                    keyName = keyName + " ";

                sortedList.Add(keyName, new KeyValuePair<string, string>(statusStr, enumValue.ToString()));
            }
            // Values come back in key order, so the list is alphabetical by display text.
            return sortedList.Values;
        }

        /// <summary>
        /// Platform enum names sorted alphabetically. Names within an enum are distinct, so Add
        /// does not collide.
        /// </summary>
        public IList<string> GetPlatformFilterValues()
        {
            SortedList<string, string> sortedList = new SortedList<string, string>();
            foreach (var enumValue in Enum.GetValues(typeof(OnlineLoadGeneratorData.HostPlatform)))
            {
                sortedList.Add(enumValue.ToString(), enumValue.ToString());
            }

            return sortedList.Values;
        }

        /// <summary>
        /// Reads runId from the request's Params rather than _runId. It returns an empty list when
        /// runId is missing or not an integer, when the proxy is null, or when the proxy call
        /// throws.
        /// </summary>
        public IList<string> GetHostFilterValues()
        {
            SortedList<string, string> sortedList = new SortedList<string, string>();
            int temp;
            if (int.TryParse(HttpContext.Current.Request.Params["runId"], out temp))
            {
                // The proxy is disposed when the using block ends.
                using (var proxy = GetLTOPOnlineProxy(temp))
                {
                    if (proxy != null)
                    {
                        try
                        {
                            //handle the case for mofw auto suggestion or hosts
                            if (HttpContext.Current.Request.Path.ToLower().Contains("mofwdialog.aspx"))
                            {
                                // When the request path contains mofwdialog.aspx, compared in
                                // lower case, the names come from the MOFW details instead of the
                                // host list. Repeated names are added only once.
                                foreach (var data in proxy.GetMOFWDetails(temp))
                                {
                                    if (!sortedList.ContainsKey(data.Name))
                                    {
                                        sortedList.Add(data.Name, data.Name);
                                    }
                                }
                            }
                            else
                            {
                                foreach (string hostName in proxy.GetHostNames(temp))
                                {
                                    if (!sortedList.ContainsKey(hostName))
                                    {
                                        sortedList.Add(hostName, hostName);
                                    }
                                }
                            } 
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged and swallowed, so any names collected before
                            // the failure are still returned.
                            _logger.Error(ex);
                        }
                    }
                }
            }
            return sortedList.Values;
        }

        public ILTOPOnlineProxy GetLTOPOnlineProxy()
        {
            // Depends on _runId, so it is only meaningful after Page_Load has parsed it.
            return GetLTOPOnlineProxy(_runId);
        }

        public ILTOPOnlineProxy GetLTOPOnlineProxy(int runId)
        {
            return OnlineDialogBase.GetLTOPOnlineProxy(runId);
        }

        protected void LoadGeneratorsToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            if (e.Item != null && e.Item is RadToolBarButton)
            {
                // Buttons are identified by CommandName. RefreshNow and any unknown command do no
                // action but still reach the Rebind below.
                switch ((e.Item as RadToolBarButton).CommandName)
                {
                    case "Disconnect":
                        DisconnectHosts();
                        break;
                    case "Connect":
                        ConnectHosts();
                        break;
                    case "RefreshNow":
                        break;
                }
                // refresh the relevant data
                HostsGrid.Rebind();
            }
        }

        private void ConnectHosts()
        {
            // A new runtime manager is created for each click and asked to connect the selected
            // generators of the current run.
            IPCRunTimeManagement manager = new PCRunTimeManagement();
            List<string> genNames = GetSelectedGeneratorsNames();
            manager.ConnectGenerators(_runId, genNames);
        }

        private void DisconnectHosts()
        {
            // Same flow as ConnectHosts, but disconnects the selected generators.
            IPCRunTimeManagement manager = new PCRunTimeManagement();
            List<string> genNames = GetSelectedGeneratorsNames();
            manager.DisconnectGenerators(_runId, genNames);
        }

        private List<string> GetSelectedGeneratorsNames()
        {
            // Collects the "Name" data key of each selected grid item, skipping non-GridItem
            // entries and null or empty names. Returns an empty list when nothing is selected.
            List<string> genNames = new List<string>();
            // Gets all Load Genrators Grid selected rows
            foreach (var item in HostsGrid.SelectedItems)
            {
                GridItem gridItem = item as GridItem;

                if (gridItem != null)
                {
                    String genName = (string)gridItem.OwnerTableView.DataKeyValues[gridItem.ItemIndex]["Name"];
                    if (!string.IsNullOrEmpty(genName))
                        genNames.Add(genName);
                }
            }
            return genNames;
        }

        protected void HostsGrid_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Only data rows are handled; header, footer and other item types are left unchanged.
            if (e.Item is GridDataItem)
            {
                GridDataItem dataBoundItem = (GridDataItem)e.Item;
                OnlineLoadGeneratorData generatorData = dataBoundItem.DataItem as OnlineLoadGeneratorData;
                if (generatorData != null)
                {
                    // Replaces the raw status with its localized text.
                    dataBoundItem["Status"].Text = TranslateStatus(generatorData.Status);

                    // Only acts when the first control in the Utilization cell is an Image.
                    var utilizationImage = dataBoundItem["Utilization"].Controls[0] as System.Web.UI.WebControls.Image;
                    if(utilizationImage != null)
                    {
                        // HIGH shows the error icon, MEDIUM and any other value use fixed image
                        // paths, and LOW shows the OK icon.
                        switch (generatorData.Utilization)
                        {
                            case OnlineLoadGeneratorData.HostUtilization.HIGH:
                                utilizationImage.ImageUrl = ConstImages.ERROR_IMAGE;
                                break;
                            case OnlineLoadGeneratorData.HostUtilization.MEDIUM:
                                utilizationImage.ImageUrl = "~/Images/OneVoice/stat_mino_16.png";
                                break;
                            case OnlineLoadGeneratorData.HostUtilization.LOW:
                                utilizationImage.ImageUrl = ConstImages.StatusOK;
                                break;
                            default: //UNKNOWN
                                utilizationImage.ImageUrl = "~/Images/OneVoice/stat_disa_16.png";
                                break;
                        }
                    }

                }
            }
        }

        #endregion

        protected void RefreshUI_Click(object sender, EventArgs e)
        {
            // Rebind the host grid and apply a filter on the selected filters (if any existed previously)
            HostsGrid.Rebind();
            // The saved filter is assigned after Rebind, setting the grid's filter for the
            // following render.
            HostsGrid.MasterTableView.FilterExpression = FilterExpression;
        }

        /// <summary>
        /// Defines whether no modifications can take place on the host tables (no add/ terminal services options)
        /// </summary>
        public bool AllowExtendedHostModifications
        {
            // The assigned value is not read, so any assignment, true or false, hides the Add Host
            // and Terminal Sessions buttons.
            set
            {
                tbbAddHost.Visible = false;
                tbbTerminalSessions.Visible = false;
            }
        }

        /// <summary>
        /// Event raised whenever new data for the hosts grid needed from the page
        /// </summary>
        public event EventHandler<HostDetailsNeedDataSourceEventArgs> OnNeedDataSource = delegate { };

        /// <summary>
        /// Event arguments for the OnNeedDataevent
        /// </summary>
        public class HostDetailsNeedDataSourceEventArgs : EventArgs
        {
            /// <summary>
            /// The data source returned back to the page
            /// </summary>
            public List<OnlineLoadGeneratorData> DataSource
            {
                // Set by an OnNeedDataSource handler and read by RefreshData, which pages it for
                // the grid.
                get;
                set;
            }
        }

    }
}
