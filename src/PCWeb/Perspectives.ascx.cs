/*
 * Lists the available perspectives in three panels (user, classic and system) and lets the user
 * switch to one or delete one. Page_Load enables the delete button only for a user perspective,
 * and OnPreRender fills the panel tables after the base pre-render. Switching happens in the
 * browser through UpdatePerspective with a template id. Deletion clears the page's web parts,
 * removes the personalized template and then switches to a default template. The tables and the
 * delete button are found inside the panel items by value and control id, so those must match the
 * markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class Perspectives : IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.iPCViewControl
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            this.DeletePerspectiveButton.Enabled = IPC.IsUserPerspective;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            InitPerspectiveList();
        }

        /// <summary>
        /// Rows are rebuilt on each request and placed under the user, classic or system panel
        /// according to IsUserTemplate and the template id.
        /// </summary>
        private void InitPerspectiveList()
        {
            // Go through all the perspectives and add them to a list type control
            foreach (IXVEVO.PC.Web.Presentation.Layout.iPCTemplate t in IPC.PCWebItemHelper.TemplateWebParts.Values)
            {
                TableRow row = new TableRow();
                TableCell cell = new TableCell();
                Label lnkTemplateName = new Label();
                //if it is not the current view, add a hyperlink that when clicked updates the view.
                if ((IPC.Presenter as IXVEVO.PC.Web.Presentation.Api.IDashboardPresenter).TemplateId != t.ID)
                {
                    cell.Text = "&nbsp;";
                    cell.Width = 16;
                    row.Cells.Add(cell);
                    cell = new TableCell();
                    // The name is HTML-encoded before it becomes label text.
                    lnkTemplateName.Text = String.Format(" {0}", HttpUtility.HtmlEncode(t.Name));
                    lnkTemplateName.Attributes["onclick"] = String.Format("UpdatePerspective({0});", t.ID);
                    lnkTemplateName.Style["cursor"] = "pointer";
                }
                else
                {
                    // set this perspective as selected
                    row.CssClass = "selectedPerspectiveRow";
                    // put an image of an arrow next to the view name
                    cell.Text = "<img src='../images/OneVoice/ictb_perspective_16.png'>";
                    cell.Width = 16;
                    row.Cells.Add(cell);
                    cell = new TableCell();
                    lnkTemplateName.Text = String.Format(" {0}", HttpUtility.HtmlEncode(t.Name));
                    // When a classic view is current, the classic panel is expanded and the system
                    // panel collapsed, so the selected row is shown.
                    if (IsClassicTemplateSelected)
                    {
                        RadPanelBarSysytem.FindItemByValue(SYSTEM_PERSPECTIVES_PANELBAR_VALUE).Expanded = false;
                        RadPanelBarSysytem.FindItemByValue(CLASSIC_VIEWS_PANELBAR_VALUE).Expanded = true;
                    }

                }
                cell.Controls.Add(lnkTemplateName);
                row.Cells.Add(cell);

                // User templates are checked first, so a user template with an id in the classic
                // range still goes to the user list. Other ids from 101 to 999 go to classic: 150
                // is classic, while 100 and 1000 go to system.
                if (t.IsUserTemplate)
                {
                    UserPerspectivesList.Rows.Add(row);
                }
                else if (t.ID > 100 && t.ID < 1000)
                {
                    ClassicViewList.Rows.Add(row);
                }
                else
                {
                    SystemPerspectivesList.Rows.Add(row);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Determines if one of the classic views is selected
        /// </summary>
        private bool IsClassicTemplateSelected
        {
            // Uses the same range as the row placement: 101 through 999.
            get { return (IPC.Presenter as IXVEVO.PC.Web.Presentation.Api.IDashboardPresenter).TemplateId > 100 && (IPC.Presenter as IXVEVO.PC.Web.Presentation.Api.IDashboardPresenter).TemplateId < 1000; }
        }

        private Table ClassicViewList
        {
            // The table is searched for by id within the first control of the panel item.
            get { return RadPanelBarSysytem.FindItemByValue(CLASSIC_VIEWS_PANELBAR_VALUE).Controls[0].FindControl("ClassicViewList") as Table; }
        }

        private Table SystemPerspectivesList
        {
            get { return RadPanelBarSysytem.FindItemByValue(SYSTEM_PERSPECTIVES_PANELBAR_VALUE).Controls[0].FindControl("SystemPerspectivesList") as Table; }
        }

        private Table UserPerspectivesList
        {
            get { return RadPanelBarUser.FindItemByValue(USER_PERSPECTIVES_PANELBAR_VALUE).Controls[0].FindControl("UserPerspectivesList") as Table; }
        }

        private ImageButton DeletePerspectiveButton
        {
            get { return RadPanelBarUser.FindItemByValue(USER_PERSPECTIVES_PANELBAR_VALUE).Controls[0].FindControl("btnDeletePerspective") as ImageButton; }
        }

        #endregion

        #region event handlers

        protected void btnDeletePerspective_Click(object sender, ImageClickEventArgs e)
        {
            IPC.DeleteWebPartsOnPage();
            IPC.RemoveUserPersonalizedTemplate((IPC.Presenter as IXVEVO.PC.Web.Presentation.Api.IDashboardPresenter).TemplateId);
            // Falls back to template 1, or to 101 when the classic panel is expanded, and has the
            // browser switch to it.
            int templateId = 1;
            if (RadPanelBarSysytem.FindItemByValue(CLASSIC_VIEWS_PANELBAR_VALUE).Expanded)
            {
                templateId = 101;
            }
            IPC.AddJavaScriptCode(String.Format("UpdatePerspective({0});", templateId));
        }

        #endregion

        #region Constants

        private const string CLASSIC_VIEWS_PANELBAR_VALUE = "ClassicView";
        private const string SYSTEM_PERSPECTIVES_PANELBAR_VALUE = "SystemPerspectives";
        private const string USER_PERSPECTIVES_PANELBAR_VALUE = "UserPerspectives";

        #endregion
    }
}
