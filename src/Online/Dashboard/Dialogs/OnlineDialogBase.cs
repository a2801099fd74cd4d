/*
 * Base page for the online dashboard dialogs, giving them the run id from the request, a connected
 * online proxy for that run and the current filter text of a grid column. RunId parses the runId
 * request value lazily and caches it. GetLTOPOnlineProxy uses that id to find the run's main
 * presenter, resolves a proxy from the registry container named by CONFIG_STRING and points the
 * proxy at the controller machine. OnInit also adds a shared script include to each dialog page.
 */
using System;
using System.Linq;
using Telerik.Web.UI;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.PCS.Util.Helper;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using System.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Online.Model;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public class OnlineDialogBase : PageBase
    {
        /// <summary>
        /// Key into GlobalRegistry.Containers that is used to resolve the online proxy.
        /// </summary>
        public const string CONFIG_STRING = "Name=HostManagement;File=HostManagementServices.xml;Type=1";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineDialogBase));
        /// <summary>
        /// -1 marks the id as not yet parsed; RunId fills it on first access.
        /// </summary>
        private int _runId = -1;

        /// <summary>
        /// Page init override
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "OnlineDialogsCommon.js", this.ResolveUrl("~/Online/Dashboard/Dialogs/OnlineDialogsCommon.js"));
            base.OnInit(e);
        }

        /// <summary>
        /// Returns the run id from query string
        /// </summary>
        protected int RunId
        {
            get
            {
                // Any value of zero or below triggers parsing. A missing or non-numeric runId,
                // which TryParse turns into 0, is therefore re-read on each access, and RunId
                // returns 0. A request with runId=42 is parsed once, and 42 is cached.
                if (_runId <= 0)
                {
                    int.TryParse(this.Request["runId"], out _runId);
                }

                return _runId;
            }
        }

        protected IXVEVO.PC.LTEM.Services.IPCRunTimeManagement GetPCRunTimeManagement()
        {
            return new IXVEVO.PC.LTEM.Services.PCRunTimeManagement();
        }

        protected IXVEVO.PC.LTOP.Proxy.ILTOPOnlineProxy GetLTOPOnlineProxy()
        {
            return GetLTOPOnlineProxy(RunId);
        }
        
        internal static IXVEVO.PC.LTOP.Proxy.ILTOPOnlineProxy GetLTOPOnlineProxy(int runID)
        {
            IXVEVO.PC.Online.PresentationModel.Presenter.Presenter presenter = IXVEVO.PC.Online.PresentationModel.PresenterManager.GetMainPresenter(runID);
            IXVEVO.PC.LTOP.Proxy.ILTOPOnlineProxy onlineProxy = null;
            // Returns null when no presenter exists for the run or it has no controller machine
            // name, so callers must check for null.
            if ((presenter != null) && (!(string.IsNullOrEmpty(presenter.CntrlMachineName))))
            {
                onlineProxy = IXVEVO.PC.Registry.GlobalRegistry.Containers[CONFIG_STRING].Resolve<IXVEVO.PC.LTOP.Proxy.ILTOPOnlineProxy>();
                // The helper derives the controller machine and port from the presenter's
                // CntrlMachineName. Both are applied to the proxy's connection, and its HostName
                // is set to the same machine.
                IXVEVO.PC.PCS.Util.Helper.LTOPConnectionHelper lTOPConnectionHelper = new IXVEVO.PC.PCS.Util.Helper.LTOPConnectionHelper(presenter.CntrlMachineName);
                onlineProxy.SetConnectionParams(lTOPConnectionHelper.ControllerMachine, lTOPConnectionHelper.Port);
                onlineProxy.HostName = lTOPConnectionHelper.ControllerMachine;
            }
            return onlineProxy;
        }

        protected string GetColumnFilter(RadGrid grid, string colUniqueName)
        {
            _logger.Entry(String.Format("GetColumnFilter({0})", colUniqueName));
            // Returns an empty string when the column is not found or has no filter value, so
            // callers get a non-null result in every case.
            string colValue = String.Empty;
            GridColumn col = grid.Columns.FindByUniqueName(colUniqueName);
            if (col != null)
            {
                string value = col.CurrentFilterValue;
                if (!string.IsNullOrEmpty(value))
                {
                    _logger.Debug(string.Format("Column {0} has the following filter: {1}", colUniqueName, value));
                    colValue = value;
                }
                else
                {
                    _logger.Debug("No filter is applied");
                }
            } 
            else
            {
                _logger.Debug("Couldn't locate column");
            }
            _logger.Exit("GetColumnFilter");
            return colValue;
        }

    }
}
