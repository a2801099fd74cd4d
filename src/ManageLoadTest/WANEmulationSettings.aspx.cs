/*
 * Lets the user edit the WAN emulation settings of the load test's hosts: whether each is enabled,
 * its location name, and two XML blobs. A grid lists the hosts. Paging, sorting, filtering or
 * selecting a row reselects a row and calls LoadEmulationInfo, which copies the selected host's
 * settings into the edit controls. It stores both XML values encrypted in hidden fields. Save runs
 * UpdateEmulationInfo, which decrypts those fields and writes everything back into the host's
 * WANEmulation object. HidIsChangeWasMade is set to "1" on edits and back to "0" on load or save,
 * for the client-side leave prompts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.BL.OFW;
using IXVEVO.PC.DataProcessor;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.WebControls;
using ASPControls = AjaxControlToolkit;
using IXVEVO.PC.API.Common;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using System.Web.UI.HtmlControls;
using IXVEVO.PC.Web.LoadTest.Aggregator.PCModelDataManipulators;
using IXVEVO.PC.LTOM.Model.Components.ComponentsDataManipulators;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Collections;
using IXVEVO.LT.Design.Model;


namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    /// <summary>
    /// Represents a screen to manage of virtual hosts groups in Load Test for ShuNra.
    /// </summary>
    public partial class WANEmulationSettings : ManageLoadTestBase
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(WANEmulationSettings));

        /// <summary>
        /// Static, so one value is shared by every instance of the page; GetLTHostsDT sets it to
        /// whether a hosts table was built.
        /// </summary>
        public static bool isOk;

        #region Methods

        /// <summary>
        /// Triggered when the page is loaded.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(this, "WANEmulationSettings.aspx.js", ResolveUrl("~/ManageLoadTest/WANEmulationSettings.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js", ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            
            // Handlers attached in code are not kept between requests, so they are attached again
            // on every load, before the postback events that raise them fire.
            gridview.RowDataBound += new GridViewRowEventHandler(GridView1_RowDataBound);
            gridview.PageIndexChanged += new EventHandler(GridView_PageIndexChanged);
            gridview.SelectedIndexChanged += new EventHandler(Gridview_SelectedIndexChanged);
            gridview.ItemFiltered += new EventHandler(Gridview_ItemFiltered);
            gridview.Sorted += new EventHandler(Gridview_Sorted);

            // The client handler gets a relative path built by prefixing "../.." to the model's
            // WAN emulation path.
            btnAdvanced.Attributes["onclick"] = "javascript:buttonWanEmulationSettings_Click('../.." + LoadTestObject.GroupsData.WANEmulationRelativePath + "')";
            CurrentMaster.Body.Attributes["onbeforeunload"] = "promptBeforeExiting();";

            // Only the first request starts from blank edit controls; postbacks keep the control
            // state.
            if (!Page.IsPostBack)
            {
                ClearEmulationInfo();
            }

            HelpTopic = IXVEVO.PC.Web.UI.UserSite.Properties.Resources.HELP_TOPIC_NETWORK_VIRTUALIZATION;

        }

        private void GridView_PageIndexChanged(object sender, EventArgs e)
        {
            _logger.Entry("gridview_PageIndexChanged");
            // Paging, sorting and filtering change which rows are shown, so the selection is
            // forced back to the first row and the editor reloaded from it.
            SetDefaultSelectedIndex(true);
            gridview.DataBind();
            LoadEmulationInfo();
            _logger.Exit("gridview_PageIndexChanged");
        }

        private void Gridview_Sorted(object sender, EventArgs e)
        {
            _logger.Entry("gridview_Sorted");
            SetDefaultSelectedIndex(true);
            gridview.DataBind();
            LoadEmulationInfo();
            _logger.Exit("gridview_Sorted");
        }

        private void Gridview_ItemFiltered(object sender, EventArgs e)
        {
            _logger.Entry("gridview_ItemFiltered");
            SetDefaultSelectedIndex(true);
            gridview.DataBind();
            LoadEmulationInfo();
            _logger.Exit("gridview_ItemFiltered");            
        }
        

        private void Gridview_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the chosen row; it falls back to row 0 only when no row is selected.
            SetDefaultSelectedIndex();
            LoadEmulationInfo();
        }

        protected void GridView1_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Builds the postback script for the grid's Select command on this row, for
                // example Select$2 for the third row on the page.
                string EvArgs = Page.ClientScript.GetPostBackClientHyperlink(gridview, "Select$" + e.Row.RowIndex, false);
                // The "javascript:" prefix is stripped and the script wrapped in double quotes, so
                // promptBeforeChangeRow receives it as a string and can run it only after the user
                // agrees.
                EvArgs = "\"" + EvArgs.Replace("javascript:", "") + "\"";
                string evPromptBeforeChangeRow = "promptBeforeChangeRow(" + EvArgs + ");";
                e.Row.Attributes["onclick"] = evPromptBeforeChangeRow;
            }
        }

        protected void btnSaveEdit_Click(object sender, EventArgs e)
        {
            UpdateEmulationInfo();
            gridview.DataBind();
            UpdatePanelGrid.Update();
        }

        protected void txtLocationName_TextChanged(object sender, EventArgs e)
        {
            HidIsChangeWasMade.Value = "1";
            UpdatePanelEmulationInfo.Update();
        }

        protected void chkEnable_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkSender = sender as CheckBox;
            if (chkSender != null)
            {
                // Turning the checkbox off greys out the location name and advanced button but
                // keeps their values; the change counts as an unsaved edit.
                EnableInfoUI(chkSender.Checked);
                HidIsChangeWasMade.Value = "1";
                UpdatePanelEmulationInfo.Update();
            }
        }

        protected void btnRestore_Click(object sender, EventArgs e)
        {
            LoadEmulationInfo();
        }

        #endregion

        #region View

        private void LoadEmulationInfo()
        {
            try
            {
                _logger.Entry("LoadEmulationInfo");
                if (!IsGridEmpty())
                {
                    _logger.Debug("gridview.Rows.Count" + gridview.Rows.Count);
                    chkEnable.Enabled = true;
                    // The first cell of the selected row holds the host name used for the lookup.
                    HostBase host = this.LoadTestObject.GroupsData.getHostDataByName(gridview.SelectedRow.Cells[0].Text);

                    if (host != null)
                    {
                        lblEmulationInfo.Text = string.Format("{0} {1}", host.Name, Page.Title);
                        // Enabled is stored as an integer; only 1 counts as on.
                        chkEnable.Checked = (host.WANEmulation.Enabled == 1);
                        txtLocationName.Text = host.WANEmulation.LocationName;

                        IXVEVO.PC.LTOM.Model.WANEmulationSettings wan = host.WANEmulation;
                        // The XML reaches the client only in encrypted form; UpdateEmulationInfo
                        // decrypts it again when saving.
                        HiddenFieldConfigXML.Value = ShunraCryptString("Encrypt", wan.ConfigurationXML);
                        HiddenFieldEmulationXML.Value = ShunraCryptString("Encrypt", wan.EmulationXML);
                    }

                    // Reset even when no host matched, in which case the controls keep their
                    // earlier values.
                    HidIsChangeWasMade.Value = "0";
                    UpdatePanelEmulationInfo.Update();
                }
                else
                {
                    ClearEmulationInfo();
                }
                // Runs for both branches, so the location controls always follow the checkbox's
                // final state.
                EnableInfoUI(chkEnable.Checked);
            }
            catch (Exception ex)
            {
                // Lookup and encryption failures are logged and not rethrown, so the page still
                // renders.
                _logger.Error(ex);
            }
            finally
            {
                _logger.Exit("LoadEmulationInfo");
            }

        }

        private void EnableInfoUI(bool bEnable)
        {
            lblLocationName.Enabled = bEnable;
            txtLocationName.Enabled = bEnable;
            btnAdvanced.Enabled = bEnable;
        }

        // Restore values to default, (i.e. if gridview is empty)
        private void ClearEmulationInfo()
        {
            lblEmulationInfo.Text = this.Page.Title;
            txtLocationName.Text = "";
            HiddenFieldConfigXML.Value = "";
            HiddenFieldEmulationXML.Value = "";
            // The IP list count is reset here only; LoadEmulationInfo does not set it.
            HiddenFieldIpListCount.Value = "0";

            // The enable checkbox is turned off only when there is no row to edit; otherwise it
            // stays as it was.
            if (IsGridEmpty())
            {
                chkEnable.Enabled = false;
                EnableInfoUI(false);
            }

            UpdatePanelEmulationInfo.Update();
        }

        private void UpdateEmulationInfo()
        {
            try
            {
                _logger.Entry("UpdateEmulationInfo");
                // Looks up the host by the same first-cell name that LoadEmulationInfo used.
                HostBase host = this.LoadTestObject.GroupsData.getHostDataByName(gridview.SelectedRow.Cells[0].Text);

                if (host != null)
                {
                    IXVEVO.PC.LTOM.Model.WANEmulationSettings wan = host.WANEmulation;
                    wan.HostName = gridview.SelectedRow.Cells[0].Text;
                    wan.LocationName = txtLocationName.Text;
                    wan.Enabled = chkEnable.Checked ? 1 : 0;
                    // Reverses the encryption applied in LoadEmulationInfo before the values go
                    // back into the model.
                    wan.ConfigurationXML = ShunraCryptString("Decrypt", HiddenFieldConfigXML.Value);
                    wan.EmulationXML = ShunraCryptString("Decrypt", HiddenFieldEmulationXML.Value);

                    HidIsChangeWasMade.Value = "0";
                    UpdatePanelEmulationInfo.Update();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            finally
            {
                _logger.Exit("UpdateEmulationInfo");
            }
        }
        #endregion

        #region Utilities

        private string ShunraCryptString(string strCryptMethod, string strToCrypt)
        {
            // ShunraCryptXML requires Shunra Licensing dll to encrypt, so use Reflection stack, to prevent from such a requirement
            Type asmShun = Assembly.Load("ShunraCryptXML, Version=5.35.2002.45, PublicKeyToken= 4f3c8b38b308d020, Culture=Neutral").GetType("ShunraAPI.ShunraVEDWebEditor.ShunraCryptXML", true);
            // Creates an instance of the type loaded at runtime and looks up its public method by
            // name, "Encrypt" or "Decrypt" as passed by the callers.
            object asm = Activator.CreateInstance(asmShun);

            MethodInfo meth = asmShun.GetMethod(strCryptMethod);
            // The third slot starts as null; Invoke copies the method's output argument back into
            // this array, so the result is read from parameters[2].
            object[] parameters = new object[] {strToCrypt, true, null};
            meth.Invoke(asm, parameters);
            return parameters[2].ToString();
        }

        private void SetDefaultSelectedIndex(bool forceDefault = false)
        {
            if (IsGridEmpty())
            {
                gridview.SelectedIndex = -1;
                return;
            }
            // Resets to row 0 when nothing is selected or when the caller forces it; for example,
            // after a sort, index 4 becomes 0.
            if (gridview.SelectedIndex == -1 | forceDefault)
            {
                gridview.SelectedIndex = 0;
            }
        }

        private bool IsGridEmpty()
        {
            // Rows holds only the rows on the current page, so "empty" means the grid is null or
            // the current page has no rows.
            return (gridview != null && gridview.Rows.Count > 0)? false : true;
        }

        private bool IsRowSelected()
        {
            // True only for an index from 0 to Rows.Count - 1 on the current page.
            return ((gridview.SelectedIndex >= 0 && gridview.SelectedIndex < gridview.Rows.Count) ? true : false);
        }
        #endregion

        public DataTable GetLTHostsDT()
        {
            try
            {
                _logger.Entry("GetLTHostsDT");
                _logger.Info("Getting hosts collection of LT ID: " + this.LoadTestObject.LT.ID + " LT name: " + this.LoadTestObject.LT.Name);

                ICollection<IXVEVO.PC.LTOM.Model.WANEmulationSettings> hosts = base.LoadTestObject.GroupsData.GetWANEmulationSettings();

                if (hosts.Count == 0)
                {
                    // With no hosts the result is null and isOk is left unchanged.
                    return null;
                }

                DataHelper dataHelper = new DataHelper();
                // The settings are copied into an array because DataHelper.GetDataTableFromIList
                // takes an IList.
                IXVEVO.PC.LTOM.Model.WANEmulationSettings[] arr = new IXVEVO.PC.LTOM.Model.WANEmulationSettings[hosts.Count];
                hosts.CopyTo(arr, 0);
                DataTable dtHosts = dataHelper.GetDataTableFromIList(arr);

                if (dtHosts == null)
                {
                    isOk = false;
                }
                else
                {
                    _logger.Info("Scripts grid contains at least one script");
                    isOk = true;
                }


                return dtHosts;
            }
            finally
            {
                // There is no catch block, so exceptions reach the caller; only the exit log entry
                // is guaranteed.
                _logger.Exit("GetLTHostsDT");
            }
        }
    }
}
