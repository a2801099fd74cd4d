/*
 * Fills the trend properties panel's run labels from whichever selected run exists, checking for a
 * published one first.
 */
using System;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
	public partial class PropertiesControl
	{
		/// <summary>Shows the selected run's test and publishing state (with its error, if it failed).</summary>
		private void LoadRunInfo()
		{
			var published = SelectedPublishedRun;
			// The publishing run is read only when no published run is selected, so a published
			// run always takes precedence.
			var publishing = published == null ? SelectedPublishingRun : null;
			lblLoadTestName.Text = HttpUtility.HtmlEncode(published != null ? published.LoadTestName : publishing != null ? publishing.LoadTestName : string.Empty);
			lblRunUserNotes.Text = string.Empty;
			trErrorsDiv.Visible = publishing != null && publishing.IsErrorState;
			lblError.Text = HttpUtility.HtmlEncode(publishing != null && publishing.IsErrorState ? publishing.ErrorDescription : string.Empty);
			if (published != null)
			{
				lblStateInfo.Text = Translate("Trended");
				lblPercentageInfo.Text = "100%";
			}
			else if (publishing != null)
			{
				lblStateInfo.Text = Translate(publishing.State.ToString());
				// A failed publish shows its error row and no percentage, while one still in
				// progress shows 0%.
				lblPercentageInfo.Text = publishing.IsErrorState ? string.Empty : "0%";
			}
			else
			{
				lblStateInfo.Text = string.Empty;
				lblPercentageInfo.Text = string.Empty;
			}
			UpdatePanelPropertiesControl.Update();
		}
	}
}
