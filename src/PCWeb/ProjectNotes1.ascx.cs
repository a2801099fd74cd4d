/*
 * Shows a rich-text editor that switches between a read-only preview and an editable design mode.
 * A toolbar click only changes the editor's EditModes. OnPreRender then reads that mode, restyles
 * the editor and flips the single action button's image and Value, so the next click sends the
 * opposite command.
 */
using System;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	/// <summary>
	/// Summary description for ProjectNotes.
	/// </summary>
	public partial class ProjectNotes1 : System.Web.UI.UserControl
	{
		const string CMD_SAVE = "SAVE";
		const string CMD_EDIT = "EDIT";

		#region Protected methods

		protected void Page_Load(object sender, EventArgs e)
		{
			// Only the first request forces preview with an on-focus toolbar; postbacks keep
			// whatever mode the last toolbar click set.
			if (!IsPostBack)
			{
				RadEditor1.EditModes = EditModes.Preview;
                RadEditor1.ToolbarMode = EditorToolbarMode.ShowOnFocus;
            }
        }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			UpdateEditorMode();
		}

		#endregion

		#region Private helper methods

		private void UpdateEditorMode()
		{
			bool isViewMode = RadEditor1.EditModes == EditModes.Preview;
			SetEditorMode(isViewMode);
		}

		#endregion

		#region Toolbar event handlers

		protected void loadTestToolbar_ButtonClick(object sender, RadToolBarEventArgs e)
		{
			// The button's Value is SAVE or EDIT, as last set by SetEditorMode; any other value
			// leaves the mode unchanged.
			if (((ControlItem) e.Item).Value == CMD_SAVE)
			{
				RadEditor1.EditModes = EditModes.Preview; //reset the edit mode to save
			}

            else if (((ControlItem)e.Item).Value == CMD_EDIT)
            {
                RadEditor1.EditModes = EditModes.Design; 
            }
		}
		#endregion

		#region UI helper methods

		private void SetEditorMode(bool isViewMode)
		{
			if (isViewMode)
			{
				RadEditor1.Enabled = false;

                
				RadEditor1.Style.Add("width", "100%");
				RadEditor1.Style.Add("height", "400px");
				RadEditor1.Style.Add("overflow", "auto");

				toolEditorActionBtn.ImageUrl = "~/Images/OneVoice/ictb_layout_properties_16.png";
				toolEditorActionBtn.Value = CMD_EDIT;
			}
			else
			{
				RadEditor1.Enabled = true;
				RadEditor1.Style.Remove("overflow");
				toolEditorActionBtn.ImageUrl = "~/Images/OneVoice/ictb_save.png";
				toolEditorActionBtn.Value = CMD_SAVE;
			}
		}
		#endregion
	}
}
