/*
 * Shows a dialog in which the user picks a PAL report from a tree, and keeps the last pick in
 * per-user settings under the PAL_ReportSelection aspect. On the first render, the remembered
 * report ID (read through CurrentSelectedReport) opens the tree down to that item and fills the
 * two hidden fields with its ID and name. When client script changes the hidden ID field and posts
 * back, the ValueChanged handler stores the new ID and name and enables OK. An ID below 3000 keeps
 * OK disabled and is not stored.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Personalization.PersonalizationMetadata;
using IXVEVO.PC.Web.UI.Personalization;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.UI.UserSite.AdvancedOperations;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Web.UI.Personalization.API_s;
using IXVEVO.PC.Model;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public class PALReportSelectionDialog : ManageLoadTestPersistBase
    {
        /// <summary>
        /// Cache for CurrentSelectedReport within one request; it is null until the first read.
        /// </summary>
        private string _currentSelectedReport = null;

        protected UpdatePanel updatePanel1;
        protected PALReportsTree tree;
        protected Button btnOK;
        protected Button btnCancel;
        protected HiddenField hidTreeSelectedReport;
        protected HiddenField hidTreeSelectedReportName;

        #region Global Aspect

        protected override IXVEVO.PC.Web.UI.Personalization.Aspects PageAspect
        {
            get { return Personalization.Aspects.PAL_ReportSelection; }
        }

        protected override bool IsGlobalAspect
        {
            get
            {
                return true;
            }
        }

        #endregion


        /// <summary>
        /// Reads DLT_SelectedPALReport from the user settings on first use. A non-empty value is
        /// cached. A missing or empty setting is stored as string.Empty, which the IsNullOrEmpty
        /// test treats as unread, so each later access queries the settings again.
        /// </summary>
        protected string CurrentSelectedReport
        {
            get
            {
                if (string.IsNullOrEmpty(_currentSelectedReport))
                {
                    string currentSelectedReport = UserSettings.GetAspectValue(PageAspect, "DLT_SelectedPALReport");
                    if (!string.IsNullOrEmpty(currentSelectedReport))
                    {
                        _currentSelectedReport = currentSelectedReport;  
                    }
                    else
                    {
                        _currentSelectedReport = string.Empty;
                    }
                }

                return _currentSelectedReport;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            TelerikSkinManagerUtility.RegisterTelerikSkin(this, typeof(RadGrid));

            PageHeaderManager.RegisterJavascriptInclude(this, "PALReportSelectionDialog.aspx.js", ResolveUrl("~/ManageLoadTest/PALReportSelectionDialog.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "List.min.js", this.ResolveUrl("~/JS/List.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "PALReportsTree.ascx.js", this.ResolveUrl("~/PCWeb/PALReportsTree.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "TridPAL.js", this.ResolveUrl("~/PCWeb/TridPAL.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "ManageGeneral.js",
                                                        this.ResolveUrl("~/ManageLoadTest/ManageGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", 
                                                        ResolveUrl("~/JS/DialogWindowOperations.js"));
        }

       

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // This is set on every request, not only the first, so the grid keeps calling the
            // client-side row handler after postbacks.
            tree.GridViewControl.ClientSettings.ClientEvents.OnRowSelected = "PALReportTree_RowSelected";


            if (Page.IsPostBack == false)
            {
                // OK starts disabled and is enabled only when a remembered report passes the same
                // ID check used by the change handler.
                btnOK.Enabled = false;

                //init selection
                if (!string.IsNullOrEmpty(CurrentSelectedReport) && Int32.Parse(CurrentSelectedReport) >= 3000)
                {
                    tree.ExpandFoldersPathToTreeItem(CurrentSelectedReport);
                    hidTreeSelectedReport.Value = CurrentSelectedReport;

                    int idTreeSelectedReport = 0;
                    // This parses the value just copied, so it succeeds whenever the Parse above
                    // did. The name is then looked up in the tree by that ID.
                    if (Int32.TryParse(hidTreeSelectedReport.Value, out idTreeSelectedReport) == true)
                    {
                        this.hidTreeSelectedReportName.Value = tree.GetSelectedItemNameById(idTreeSelectedReport);
                    }

                    btnOK.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Raised on postback when the posted hidden ID differs from the rendered one. Only an ID
        /// of 3000 or more is saved, together with the name posted in hidTreeSelectedReportName.
        /// Otherwise OK is disabled and the settings keep the previous pick.
        /// </summary>
        protected void hidTreeSelectedReport_ValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidTreeSelectedReport.Value) && Int32.Parse(hidTreeSelectedReport.Value) >= 3000)
            {
                btnOK.Enabled = true;
                UserSettings.SetAspectValue(PageAspect, "DLT_SelectedPALReport", hidTreeSelectedReport.Value);
                UserSettings.SetAspectValue(PageAspect, "DLT_SelectedPALReportName", hidTreeSelectedReportName.Value);
            }
            else
            {
                btnOK.Enabled = false;
            }
        }
    }
}
