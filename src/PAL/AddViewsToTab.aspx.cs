/*
 * Builds a dialog that lists the project's web parts as rows with checkboxes. The checked ids are
 * kept in the dashboard presenter's WebPartsAtChart collection, which persists across postbacks.
 * The list is rebuilt on every request. Each checkbox toggle posts back and adds or removes its
 * id. At prerender, the add button is enabled only while that collection has entries. Closing the
 * dialog clears the collection and closes the hosting client window.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.Web.UI.UserSite.General;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
	public partial class AddViewsToTab : PALPageBase
	{
	    protected const string PREVIEW_IMAGES_PATH = "~/Trend/Images";

	    protected void Page_Load(object sender, EventArgs e)
		{
		    if (!IsPostBack)
		    {
                //this must be here to clear the selected value
		        Presenter.GetDashboardPresenter().WebPartsAtChart = null;

				PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
		    }
		    // The list is rebuilt on postbacks too, because the dynamically created checkboxes
		    // must exist again for their CheckedChanged events to be raised.
		    string name = Translate("ProdViewName");
		    LoadWebPartCollection(1, name);
		}

	    protected override void OnPreRender(EventArgs e)
	    {
	        base.OnPreRender(e);
	        // Runs after the postback events, so the button reflects any checkbox toggled in this
	        // request.
	        SetAddToTabStatus();
	    }

		/// <summary>
		/// Adds nothing when there are no project web parts. Otherwise it adds one row to
		/// listWebParts holding a header panel and a content panel whose IDs carry the category id;
		/// for example, 1 gives "Collapse_1" and "Target_1".
		/// </summary>
		private void LoadWebPartCollection(int categoryTypeId, string name)
		{
            ICollection<WebPartElement> projectWebParts = Presenter.GetReportsPresenter().ProjectWebParts;
            if (projectWebParts.Count > 0)
		    {
                var cell = new TableCell();
                var row = new TableRow();
                var tbltitle = new Panel {CssClass = "Pane_Header", ID = string.Format("Collapse_{0}", categoryTypeId)};

                var tableLayout = new Table { Width = Unit.Percentage(100) };
                var rowTitle = new TableRow();
                TableCell CellTitl = new TableCell();

                Label title = new Label {Text = name};
                CellTitl.Controls.Add(title);
                rowTitle.Cells.Add(CellTitl);
                // A second, right-aligned title cell is added empty.
                CellTitl = new TableCell {HorizontalAlign = HorizontalAlign.Right};
          
                rowTitle.Cells.Add(CellTitl);

                

                
                tableLayout.Rows.Add(rowTitle);
                tbltitle.Controls.Add(tableLayout);

                cell.Controls.Add(tbltitle);

                Panel expPanel = new Panel {ID = string.Format("Target_{0}", categoryTypeId)};

                expPanel.Controls.Add(LoadWebPartCategory(projectWebParts));

                cell.Controls.Add(expPanel);
                row.Cells.Add(cell);


                listWebParts.Rows.Add(row);

                var collapsiblePanel = new AjaxControlToolkit.CollapsiblePanelExtender
                {
                    ID = string.Format("collapsiblePanelExtender_{0}", categoryTypeId),
                    EnableViewState = true,
                    SuppressPostBack = true,
                    ExpandControlID = tbltitle.ID,
                    TargetControlID = expPanel.ID,
                    CollapseControlID = tbltitle.ID,
                };
            }
		}

	    /// <summary>
	    /// Wraps each element's own table in a row of an outer full-width table, keeping the
	    /// collection's order.
	    /// </summary>
	    private Control LoadWebPartCategory(IEnumerable<WebPartElement> webPartElements)
	    {
	        var table = new Table
	        {
	            Width = Unit.Percentage(100)
	        };

	        foreach (var webPartElement in webPartElements)
	        {
	            var tableRow = new TableRow();
	            var tableCell = new TableCell();
	            tableCell.Controls.Add(LoadWebPart(webPartElement));
	            tableRow.Cells.Add(tableCell);
	            table.Rows.Add(tableRow);
	        }

	        return table;
	    }

	    private Control LoadWebPart(WebPartElement webPartElement)
	    {
	        var table = new Table { Width = Unit.Percentage(100) };
	        var tableRow = new TableRow {VerticalAlign = VerticalAlign.Middle};
	        var checkboxCell = new TableCell();
	        checkboxCell.Width = 20;
	        // The ID is "cb" plus ItemTypeID, and cb_CheckedChanged strips the prefix to get the
	        // id back; for example, 7 becomes "cb7" and then "7" again.
	        var checkbox1 = new CheckBox {AutoPostBack = true, ID = "cb" + webPartElement.ItemTypeID};
	        checkbox1.CheckedChanged += cb_CheckedChanged;
	        // The checked state is restored from the presenter's collection, so selections survive
	        // the rebuild on each postback.
	        checkbox1.Checked = IsContainsID(webPartElement.ID);
	        checkbox1.Enabled = webPartElement.Enable;
	        checkboxCell.Controls.Add(checkbox1);
	        tableRow.Cells.Add(checkboxCell);

	        var imageCell = new TableCell();
	        imageCell.Width = 20;
	        imageCell.Controls.Add(GetWebPartIcon());
	        tableRow.Cells.Add(imageCell);
	        var nameCell = new TableCell();
            // Name and Description go into the label as HTML, with the name in bold.
            var lblName = new Label { Text = string.Format("<b>{0}</b> - {1}",webPartElement.Name, webPartElement.Description) };
	        nameCell.Controls.Add(lblName);
	        tableRow.Cells.Add(nameCell);
	        table.Rows.Add(tableRow);
            return table;
	    }

        private static System.Web.UI.WebControls.Image GetWebPartIcon()
        {
            return new System.Web.UI.WebControls.Image {ImageUrl = "~/Trend/Images/tbic_table.gif"};
        }

	    /// <summary>
	    /// Creates the collection on first use, then toggles the id: it is removed if present and
	    /// added otherwise, so two clicks leave the collection as it was.
	    /// </summary>
	    private void cb_CheckedChanged(object sender,EventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
				if (Presenter.GetDashboardPresenter().WebPartsAtChart == null)
				{
					Presenter.GetDashboardPresenter().WebPartsAtChart = new System.Collections.ObjectModel.Collection<string>();
				}

				var listWebParts = Presenter.GetDashboardPresenter().WebPartsAtChart;
                string webPartName = cb.ID.Substring("cb".Length);
                if (listWebParts != null)
                {
                    
                    if (listWebParts.Contains(webPartName))
                    {
                        listWebParts.Remove(webPartName);
                    }
                    else
                    {
                        listWebParts.Add(webPartName);
                    }
                }
            }
        }
		
		/// <summary>
		/// Returns false while no collection exists yet.
		/// </summary>
		private bool IsContainsID(string webPartElementID)
		{
		    return (Presenter.GetDashboardPresenter().WebPartsAtChart != null &&
		            Presenter.GetDashboardPresenter().WebPartsAtChart.Contains(webPartElementID));
		}

	    private void SetAddToTabStatus()
	    {
	        btnAddToTab.Enabled = Presenter.GetDashboardPresenter().WebPartsAtChart != null &&
	                              Presenter.GetDashboardPresenter().WebPartsAtChart.Count > 0;
	    }

        protected void BtnClose_OnClick(object sender, EventArgs e)
        { 
			// Clearing the selection here and on first load means a reopened dialog starts with
			// nothing checked.
			Presenter.GetDashboardPresenter().WebPartsAtChart = null;
			ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().Close();", true);			
        }
	}
}
