/*
 * Page with a single message label and an empty Page_Load, so the label shows whatever text other
 * code or the markup assigns to it.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DemandState = IXVEVO.PC.Web.Model.DemandState;
using FilterPanelDefaults = IXVEVO.PC.Web.Model.FilterPanelDefaults;
using GridSettingsCollection = IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.GridSettingsCollection;
using GridColumnsSettingsCollection = IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.GridColumnsSettingsCollection;
using PageSettingsType = IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.TypedSession.PageSettingsType;
using ResourcesSite = IXVEVO.PC.Web.UI.UserSite.PCWeb.Resources;
using FilterMode = IXVEVO.PC.Web.Presentation.Impl.FilterMode;
using IXVEVO.PC.Web.Presentation.Impl;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
	public class IPCMessagePage : PageBase
	{
		protected Label lblMessage;
		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
