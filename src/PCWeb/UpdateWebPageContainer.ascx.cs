/*
 * Stores the URL and name typed into the form on the active web part, then marks it dirty.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public partial class UpdateWebPageContainer : PCWeb.Presentation.iPCViewControl
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			
		}

		protected void btnUpdateWebPageContainer_Click(object sender, EventArgs e)
		{
			string pageUrl = this.txtUrl.Text;
			if (Uri.IsWellFormedUriString(pageUrl, UriKind.RelativeOrAbsolute))
			{
				Uri uriResult;
				Uri.TryCreate(pageUrl, UriKind.Absolute, out uriResult);
				if (uriResult != null || Uri.TryCreate("http://" + pageUrl, UriKind.Absolute, out uriResult))
				{
					IPC.ActiveWebPart.CustomValue = uriResult.ToString();
					// An empty name falls back to the URL as typed, not the normalised one.
					this.IPC.ActiveWebPart.Title = (string.IsNullOrEmpty(txtName.Text)) ? pageUrl : txtName.Text;
					this.IPC.SetDirty();
				}
			}
		}
	}
}
