/*
 * Edits one load test's diagnostics mediator settings in a dialog page: the chosen mediator
 * machine and its list of monitored servers. On first load, a clone of the test's diagnostic for
 * the requested type is stored in session. Every later postback works on that session copy, so
 * grid adds, edits and deletes change only the clone. Adds and edits happen in a type-specific
 * editor control shown in a modal popup, and its ServerUpdate event rebinds the grid. Only the OK
 * handler copies the servers and the mediator choice back onto the load test's own diagnostic.
 */
using System;
using System.Collections.Generic;
using System.Web;
using IXVEVO.PC.BL.Diagnostics;
using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Data.Fetchers;
using IXVEVO.PC.Web.Exceptions;
using IXVEVO.PC.Web.LoadTest;
using Telerik.Web.UI;
using AjaxControlToolkit;
using IXVEVO.PC.Web.LoadTest.DiagnosticsObj;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class DiagnosticsConfigurationWin : ManageLoadTestBase {
        /// <summary>
        /// Working copy read from session on every request; it is null when the test has no
        /// diagnostic of this type.
        /// </summary>
        DiagnosticsMediator _diagnostic;
        string _dgsType;
        private int _dgsTypeId;
        private DiagnosticsMediatorControl _diagnosticsMediator;
        private string ServerPlatformTypeColumnHeader { get { return base.Translate("ServerPlatformTypeColumnHeader"); } }
        private string TitleFormat { get { return base.Translate("TitleFormat"); } }
        private string TEST_PASSED { get { return base.Translate("TEST_PASSED"); } }
        private string TEST_FAILED { get { return base.Translate("TEST_FAILED"); } }

        protected void Page_Load(object sender, EventArgs e) {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, RadGrid.GetType(), Skins.WindowsXP);
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, RadToolBar.GetType(), Skins.WindowsXP);

            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DiagnosticsConfigurationWin.aspx.js", ResolveUrl("~/ManageLoadTest/DiagnosticsConfigurationWin.aspx.js"));
            _dgsType = Request.QueryString["dgsType"];

            string dgsName = Request.QueryString["dgsName"];
            dgsName = dgsName.Replace("%20", " ");


            // The editor and its event subscription are set up on every request, since handlers
            // attached in code do not survive a postback.
            if (int.TryParse(_dgsType, out _dgsTypeId)) {
                UpdateDiagnosticsMediator(_dgsTypeId);
                _diagnosticsMediator.ServerUpdate += MediatorServer_ServerUpdate;
            }

            lblTitle.Text = string.Format(TitleFormat, HttpUtility.HtmlEncode(dgsName));
            if (!IsPostBack) {
                Initialize();
            }
            // On first load Initialize has just stored the clone, so this read returns it; on
            // postbacks it returns the copy as edited so far.
            _diagnostic = (DiagnosticsMediator)Session["DiagnosticsMediator"];


        }
        /// <summary>
        /// Type id 5 picks the Oracle editor, 3 the Siebel editor and 4 the Siebel database editor,
        /// and each points the modal popup at the matching panel; other ids assign no editor.
        /// </summary>
        private void UpdateDiagnosticsMediator(int dgsTypeId) {
            switch (dgsTypeId) {
                case 5:
                    _diagnosticsMediator = OracleI11Server;
                    ModalPopupServer.PopupControlID = PanelOracleServer.ID;
                    break;
                case 3:
                    _diagnosticsMediator = SiebelServer;
                    ModalPopupServer.PopupControlID = PanelSiebelServer.ID;
                    // For this type the platform column shows the ServerType field under a
                    // translated header.
                    GridBoundColumn column = (GridBoundColumn)RadGrid.Columns.FindByUniqueName("ServerPlatformType");
                    column.DataField = "ServerType";
                    column.HeaderText = ServerPlatformTypeColumnHeader;
                    break;
                case 4:
                    _diagnosticsMediator = SiebelServerDB;
                    ModalPopupServer.PopupControlID = PanelSiebelDBServer.ID;
                    break;
            }
        }

        void MediatorServer_ServerUpdate(object sender, EventArgs e) {
            ModalPopupServer.Hide();
            RefreshGrid();
        }


        private void Initialize() {
            // Cloning keeps edits off the load test until OK is clicked; a missing diagnostic
            // stores null in session.
            _diagnostic = LoadTestObject.Diagnostics.FindDiagnosticByTypeId(_dgsTypeId) as DiagnosticsMediator;
            if (_diagnostic != null) {
                _diagnostic = _diagnostic.Clone();
            }
            Session["DiagnosticsMediator"] = _diagnostic;
            UpdateMediatorsList();
        }

        private void UpdateMediatorsList() {
            ddlMediatorList.Items.Clear();

            int i = 0;
            // Each item shows the mediator's machine name or IP and carries its ID as the value.
            foreach (IDiagnosticsMediator mediator in LoadTestObject.Diagnostics.Mediators) {
                ddlMediatorList.Items.Add(new ListItem(mediator.MachineNameIp, mediator.ID.ToString()));
                // With no matching diagnostic nothing is selected here.
                if (_diagnostic != null && _diagnostic.MediatorId.Equals(mediator.ID)) {
                    ddlMediatorList.SelectedIndex = i;
                }
                i++;
            }
            if (_diagnostic != null && ddlMediatorList.Items.FindByValue(_diagnostic.MediatorId + "") != null) {
                ddlMediatorList.SelectedValue = _diagnostic.MediatorId + "";
            }
        }

        /// <summary>
        /// An empty list lets the grid render with no rows when there is no diagnostic.
        /// </summary>
        protected void ServersRadGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) {
            RadGrid.DataSource = _diagnostic != null ? _diagnostic.Servers : new List<MediatorServer>();
        }

       

        protected void RadGrid_ItemDataBound(object sender, GridItemEventArgs e) {
        }

        public void RefreshGrid() {
            // Clearing the data source makes Rebind raise NeedDataSource again, so the grid
            // reloads the session copy's server list.
            RadGrid.DataSource = null;
            RadGrid.Rebind();
            UpdatePanelDiagnosticsServers.Update();
        }


        protected void btnTestMediator_Click(object sender, EventArgs e) {
            if (ddlMediatorList.SelectedItem != null && _diagnostic != null) {
                // The displayed machine name or IP is the address tested, together with the
                // diagnostic name looked up from its type id.
                string ip = (ddlMediatorList.SelectedItem.Text);
                string diagnosticsName = DiagnosticsData.GetNameByTypeId(_diagnostic.TypeId);
                if (LoadTestObject.Diagnostics.TestMediator(diagnosticsName, ip)) {
                    lblTestMediatorMes.Text = TEST_PASSED;
                } else {
                    lblTestMediatorMes.Text = TEST_FAILED;
                }
            }

        }

        protected void OnAddHiddenButtonClick(object sender, EventArgs e) {
            // -1 goes in place of a row index, for a new server entry.
            _diagnosticsMediator.SetServerInfo(-1);
            ModalPopupServer.Show();
        }

        protected void OnEditHiddenButtonClick(object sender, EventArgs e) {
            GridIndexCollection indx = RadGrid.SelectedIndexes;
            if (indx != null && indx.Count != 0) {
                _diagnosticsMediator.SetServerInfo(Convert.ToInt32(indx[0]));
                ModalPopupServer.Show();
            }
        }

        protected void OnDeleteHiddenButtonClick(object sender, EventArgs e) {
            GridIndexCollection indx = RadGrid.SelectedIndexes;
            if (indx != null) {
                int cnt = 0;
                // Each removal shifts later rows down by one, so subtracting the number already
                // removed keeps ascending indexes aligned: selecting rows 1 and 3 removes index 1,
                // then index 2, which held the old row 3.
                foreach (String i in indx) {
                    _diagnostic.Servers.RemoveAt(Convert.ToInt32(i) - cnt);
                    cnt++;
                }
                RefreshGrid();
            }
        }

        protected void ddlMediatorList_SelectedIndexChanged(object sender, EventArgs e) {
            // A previous test result no longer applies to the newly chosen mediator.
            lblTestMediatorMes.Text = string.Empty;
        }

        protected void btnCancel_Click(object sender, EventArgs e) {

        }

        protected void btnOk_Click(object sender, EventArgs e) {
            ListItem mediator = ddlMediatorList.SelectedItem;
            if (mediator != null && _diagnostic != null) {
                _diagnostic.MediatorId = Convert.ToInt32(mediator.Value);
            }
            // The server list is handed to the original by reference, and the mediator's name and
            // firewall flag are looked up again from its ID.
            DiagnosticsMediator orig = LoadTestObject.Diagnostics.FindDiagnosticByTypeId(_dgsTypeId) as DiagnosticsMediator;
            if (orig != null) {
                orig.Servers = _diagnostic.Servers;
                orig.MediatorId = _diagnostic.MediatorId;
                IDiagnosticsMediator mediatorInfo = LoadTestObject.Diagnostics.GetMediatorById(orig.MediatorId);
                orig.MediatorName = mediatorInfo.MachineNameIp;
                orig.IsMediatorOverFirewall = mediatorInfo.IsOverFireWall;
            }
        }


    }
}
