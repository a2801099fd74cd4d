/*
 * Shows a stored page URL in a frame panel, or a placeholder message when the web part has none.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class WebPageContainer : iPCViewControl
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// The placeholder link sets this part as the active web part before opening the update
			// dialog, which writes to ActiveWebPart.
			divimg.addval(Translate("NoWebPagewasselected"), Translate("SelectWebPage"),Translate("imgNoWebPageSelected"),
							"img_noWebPage", "javascript:SetActiveWebPartID('" + CurrentWebPart.WebPartID + "');ShowUpdateWebPageContainer();");
		}

		/// <summary>
		/// Checked in PreRender so it sees any CustomValue set by event handlers earlier in the
		/// request.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			 base.OnPreRender(e);
			 SetViewEnableMode();
		}

		/// <summary>
		/// The cast throws if CurrentWebPart is not a BaseWebPart.
		/// </summary>
		protected int FrameHeight { get { return IPC.GetWebPartFrameHeight(((BaseWebPart)CurrentWebPart).IsFullScreen, false); } }

		protected string PageUrl { get { return CurrentWebPart.CustomValue; } }
		
		protected void SetViewEnableMode()
		{
			// Any non-empty string counts; the format is not checked here.
			bool validURL = !string.IsNullOrEmpty(PageUrl);
			disabledPanel.Visible = !validURL;
			frmPanel.Visible =   validURL;
			frmPanel.Height = this.FrameHeight;
			if (validURL)
			{
				this.DataBind();
			}
		}
	}
}
