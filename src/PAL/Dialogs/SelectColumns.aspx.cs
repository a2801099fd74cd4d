/*
 * Backs a dialog for choosing which general overview columns a report shows. On first load, each
 * known column goes into either the selected or the available list box, depending on the report's
 * saved selection. Moving items between the lists marks the hidden dirty field. OK replaces the
 * saved selection with the selected list in its current order, saves it and asks the client to
 * refresh the overview tab.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs
{
	public partial class SelectColumns : IXVEVO.PC.PAL.PresentationModel.PALPageBase
	{
		/// <summary>
		/// Backing field for the lazily created PALHelper.
		/// </summary>
		private PALHelper _palHelper;

		protected void Page_Load(object sender, EventArgs e)
		{
			PageHeaderManager.RegisterJavascriptInclude(this, "SelectColumns.aspx.js", ResolveUrl("~/PAL/Dialogs/SelectColumns.aspx.js"));
			PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
			PageHeaderManager.RegisterJavascriptInclude(this, "DialogWindowOperations.js", ResolveUrl("~/JS/DialogWindowOperations.js"));

			if (!IsPostBack)
			{
				//load report columns for general & vugen sections
				LoadReportColumns();

				// Starts disabled on the client and is set only on first load.
				btnOK.Attributes["disabled"] = "disabled";
			}
		}

		private void LoadReportColumns()
		{
			AddAvailableGeneralColumns();
		}

		private PALHelper PALHelper
		{
			// Created on first access and then reused for the rest of the request.
			get { return _palHelper ?? (_palHelper = new PALHelper()); }
		}

		/// <summary>
		/// Stores a "1" in the hidden field so client script can tell a change was made.
		/// </summary>
		private void SetDirty() { HidIsChangeWasMade.Value = "1"; }

		#region General

        private ICollection<string> SelectedOverviewColumns
        {
            get
            {
                // Reads through the presenter each time, so btnOK_Click sees the new collection it
                // just assigned.
                return Presenter.GetReportsPresenter().ReportProperties.SelectedOverviewColumns;
            }
        }

		private void AddAvailableGeneralColumns()
		{
			foreach (var item in PALHelper.GeneralOverviewColumns.Values)
			{
				// A null selection sends every column to the available list.
				if (this.SelectedOverviewColumns != null && this.SelectedOverviewColumns.Contains(item.ID))
				{
					listSelectedColumns.Items.Add(new RadListBoxItem(item.Name, item.ID));
				}
				else
				{
					listAvailableColumns.Items.Add(new RadListBoxItem(item.Name, item.ID));
				}
			}
		}

		#endregion

		#region Event Handlers
		protected void list_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		//OK
		protected void btnOK_Click(object sender, EventArgs e)
		{
		    // The selection is replaced rather than edited, so deselected columns drop out and the
		    // saved order follows the list.
		    Presenter.GetReportsPresenter().ReportProperties.SelectedOverviewColumns =
		        new System.Collections.ObjectModel.Collection<string>();

			//update report item's overview columns based on selection made in the scrolling window
			for (int i = 0; i < listSelectedColumns.Items.Count; i++)
			{
				string key = listSelectedColumns.Items[i].Value;

				// Adds to the collection assigned above through the SelectedOverviewColumns
				// getter.
				SelectedOverviewColumns.Add(key);
			}

            // Saved before the client refresh script is registered.
            Presenter.GetReportsPresenter().SaveReportProperties();
			ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "refreshOverviewTab()", true);
		}
		#endregion

		private String GetColumnFullCaption(String val)
		{
			return val;
		}


		#region DragAndDrop events

		/// <summary>
		/// Event called after items are dragged between the lists
		/// </summary>
		protected void RadListBoxSelected_OnTransferred(object sender, RadListBoxTransferredEventArgs e)
		{
			// Fires after a transfer between the lists; it only flags the dialog as changed.
			SetDirty();
		}

		#endregion
	}
}
