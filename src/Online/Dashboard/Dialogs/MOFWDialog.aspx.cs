/*
 * Feeds the master template's host details grid with MOFW details for the current run. On every
 * request Page_Load subscribes a handler to the master's OnNeedDataSource event, and on the first
 * request only it sets the toolbar tooltips. When the master raises the event, the handler gets a
 * proxy from the master and asks it for the run's details. If that throws, the handler supplies a
 * single row describing the failure instead.
 */
using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.UI.UserSite.Templates;
using System.Collections.Generic;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs
{
    public class MOFWDialog : OnlineDialogBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MOFWDialog));

        protected void Page_Load(object sender, EventArgs e)
        {
            this.HelpTopic = Resources.ONLINE_MOFW_DIALOG;

            ((OnlineHostAjaxTemplate)this.Master).OnNeedDataSource += new EventHandler<OnlineHostAjaxTemplate.HostDetailsNeedDataSourceEventArgs>(LoadGeneratorsDialogOnNeedDataSource);
            ((OnlineHostAjaxTemplate)this.Master).AllowExtendedHostModifications = false;

            // Tooltips are set only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                ((OnlineHostAjaxTemplate)this.Master).AddHostRadToolBarButton.ToolTip = Translate("AddHostRadToolBarButtonResourceToolTip");
                ((OnlineHostAjaxTemplate)this.Master).DisconnectRadToolBarButton.ToolTip = Translate("DisconnectRadToolBarButtonResourceToolTip");
                ((OnlineHostAjaxTemplate)this.Master).ConnectRadToolBarButton.ToolTip = Translate("ConnectRadToolBarButtonResourceToolTip");
            }
        }

        #region LoadGeneratorsDialog*

        private void LoadGeneratorsDialogOnNeedDataSource(object sender, OnlineHostAjaxTemplate.HostDetailsNeedDataSourceEventArgs e)
        {
            _logger.Entry("LoadGeneratorsDialogOnNeedDataSource");
            // Captured before the try block so that the error log in the catch can include the run
            // id, even though the call below reads RunId from the master again.
            int runId = ((OnlineHostAjaxTemplate)this.Master).RunId;
            
            // Cleared first so that when the master returns no proxy, the data source stays null.
            e.DataSource = null;

            try
            {

                // The using block disposes the proxy after the call. C# skips Dispose when the
                // proxy is null, and the null check below skips the call.
                using (IXVEVO.PC.LTOP.Proxy.ILTOPOnlineProxy proxy = ((OnlineHostAjaxTemplate)this.Master).GetLTOPOnlineProxy())
                {
                    if (proxy != null)
                    {
                        e.DataSource = proxy.GetMOFWDetails(((OnlineHostAjaxTemplate)this.Master).RunId);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("failed GetMOFWDetails({0}), {1}", runId, ex.Message), ex);
                // On failure the grid still gets a one-row list, with Name set to "Failure" and
                // Details carrying the exception message, so the error appears in the dialog
                // rather than being thrown.
                List<IXVEVO.PC.Online.Model.OnlineLoadGeneratorData> dataSource = new List<IXVEVO.PC.Online.Model.OnlineLoadGeneratorData>();
                dataSource.Add(new IXVEVO.PC.Online.Model.OnlineLoadGeneratorData() { Name = "Failure", Details = ex.Message });
                e.DataSource = dataSource;
            }
            _logger.Exit("LoadGeneratorsDialogOnNeedDataSource");
        }

        #endregion
    }
}
