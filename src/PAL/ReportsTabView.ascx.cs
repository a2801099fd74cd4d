/*
 * Lets the user pick a report that belongs to the session's selected data set, and sets the
 * toolbar buttons to match. On the first request only, BindData fills the combo box with the names
 * and ids of that data set's reports. OnPreRender runs later in every request, after the postback
 * events. It enables "more details" only when a report is selected, and enables "create new" from
 * the user's permissions.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Context;
using Utils = IXVEVO.PC.Common.Utils;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PAL.Controllers;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using IXVEVO.PC.Security.SSO;
using IXVEVO.LT.Logger;
using DataSet = IXVEVO.PC.Web.Model.Api.DataSet;

namespace IXVEVO.PC.Web.UI.UserSite.PAL

{
    public partial class ReportsTab : PALWithIPCPresenterUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindData();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            CreateNewPALReportToolBar.ImageUrl = ConstImages.CreateNew;
            // This check repeats on every request, so it replaces the state BindData set and
            // follows the current combo selection.
            this.MoreDetailsToolBar.Enabled = this.RadComboBoxSelectReport.SelectedItem != null;
            // Disable "Create new" if user don't have any project with Run permissions
            CreateNewPALReportToolBar.Enabled =
                TypedSession.iPCPresenter.GetPALReportPresenter().Permissions.IsAllowCreateNew;  
        }

        public void BindData()
        {
            int selectedDataSetId = TypedSession.iPCPresenter.SelectedDataSetId;
            // With no selected data set (an id of 0 or less), the combo box is left untouched.
            if (selectedDataSetId > 0)
            {
                var reportIDList = TypedSession.iPCPresenter.GetPALReportIdByDataSetId(selectedDataSetId);

                if (reportIDList != null && reportIDList.Count > 0)
                {
                    foreach (var reportID in reportIDList)
                    {
                        var report = PALReportPresenter.GetReport(reportID);

                        // Ids whose report cannot be found are skipped, so the list can hold fewer
                        // entries than the id list.
                        if (report != null)
                        {
                            RadComboBoxItem comboBoxitem = new RadComboBoxItem
                            {
                                Text = report.Name,
                                Value = report.Id.ToString()
                            };

                            this.RadComboBoxSelectReport.Items.Add(comboBoxitem);
                            comboBoxitem.DataBind();
                        }
                    }
                    // Selects the first listed report by default.
                    this.RadComboBoxSelectReport.SelectedIndex = 0;
                }
                else
                {
                    RadComboBoxSelectReport.EmptyMessage = Translate("NoReportFound");
                    RadComboBoxSelectReport.Enabled = false;
                    MoreDetailsToolBar.Enabled = false;
                }
            }
        }

        private IXVEVO.PC.Web.Presentation.Api.IPALReportPresenter PALReportPresenter
        {
            get
            {
                return TypedSession.iPCPresenter.GetPALReportPresenter();
            }
        }

        /// <summary>
        /// Expects the selected combo item's value to hold a numeric report id, as BindData stores
        /// it.
        /// </summary>
        private int ReportID
        {
            get
            {
                return Convert.ToInt32(this.RadComboBoxSelectReport.SelectedValue);
            }
        }

        private RadToolBarButton CreateNewPALReportToolBar
        {
            // Toolbar items are found by position: index 0 is "more details" and index 1 is
            // "create new".
            get { return (RadToolBarButton)toolbar1.Items[1]; }
        }

        private RadToolBarButton MoreDetailsToolBar
        {
            get { return (RadToolBarButton)toolbar1.Items[0]; }
        }
    }
}
