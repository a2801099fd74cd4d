/*
 * Builds a popup page that fills a table of ten empty two-cell rows on every load. The OK button
 * scans the rows, and when any row counts as changed it registers script that calls
 * changeWasMade() on the opener window and closes the popup.
 */
namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    using IXVEVO.PC.BL.Authentication;
    using IXVEVO.PC.Platform.Common;
    using IXVEVO.PC.Web.Model.Api;
    using IXVEVO.PC.Web.Presentation.Api;
    using IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls;
    using IXVEVO.PC.Web.UI.UserSite.Templates;
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Web.UI;

    public class MonitorsAgents : ManageLoadTestBase
    {
        #region Members

        /// <summary>
        /// Set only inside btnOk_Click and read right after the row loop; it starts false on every
        /// request.
        /// </summary>
        private Boolean _dirty = false;

        protected UpdatePanel UpdatePanelAgentsList;
        protected System.Web.UI.WebControls.Label lblMonitorsOFWSelection;
        protected System.Web.UI.WebControls.Label lblName;
        protected Table agentsList;
        protected System.Web.UI.WebControls.Button btnOk;
        protected System.Web.UI.WebControls.Button btnCancel;

        #endregion

        #region Events

        /// <summary>
        /// The table is rebuilt on every request, postbacks included, so btnOk_Click scans the rows
        /// created in this Page_Load.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            CreateAgentsTable();
        }

        /// <summary>
        /// A row counts as a change only when its first cell holds a control whose agentId
        /// attribute converts to an integer. Any exception from a row, such as the first control
        /// not being a CheckBox, is swallowed and the loop moves to the next row.
        /// </summary>
        protected void btnOk_Click(Object sender, EventArgs e)
        {
            foreach (TableRow row in this.agentsList.Rows)
            {
                try
                {
                    if (row.Cells.Count > 0 && row.Cells[0].Controls.Count > 0)
                    {
                        CheckBox checkBox = row.Cells[0].Controls[0] as CheckBox;
                        int tempAgentId = Convert.ToInt32(checkBox.Attributes["agentId"]);
                        this._dirty = true;
                    }
                }
                catch (Exception)
                {
                }

            }

            if (this._dirty)
            {
                // The script runs in the popup: it notifies the opener page and then closes the
                // window.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Guid.NewGuid().ToString(),
                    "window.opener.changeWasMade(); self.close();", true);
            }

        }

        #endregion

        #region ProtectedMethods

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }


        #endregion ProtectedMethods 

        #region Private Methods
        /// <summary>
        /// Clears the rows and then counts up from the cleared row count, which is zero, to 10, so
        /// the table always ends with exactly ten rows of two empty cells.
        /// </summary>
        private void CreateAgentsTable()
        {
            this.agentsList.Rows.Clear();
            for (int i = this.agentsList.Rows.Count; i < 10;i++ )
            {
                TableRow AgentRow = new TableRow();
                AgentRow.Cells.Add(new TableCell());
                AgentRow.Cells.Add(new TableCell());

                this.agentsList.Rows.Add(AgentRow);
            }
        }
        
        #endregion Private Methods

    }
}
