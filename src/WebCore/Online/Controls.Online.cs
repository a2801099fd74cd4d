using System;
using System.Configuration;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>The help button under the name some pages give it.</summary>
	public class HelpButton : IXVEVO.PC.Web.UI.UserSite.HelpButton
	{
	}
}

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>A toolbar button that opens the help page of its topic (the page's help topic when it names none).</summary>
	public class HelpToolBarButton : RadToolBarButton
	{
		public string Topic { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			var page = Page as IXVEVO.PC.Web.UI.Core.PageBase;
			var topic = string.IsNullOrEmpty(Topic) && page != null ? page.HelpTopic : Topic;
			var helpUrl = ConfigurationManager.AppSettings["HelpUrl"] ?? "/loadtest/Help/";
			PostBack = false;
			Attributes["onclick"] = string.Format("window.open('{0}?topic={1}','Help');return false;", helpUrl, Uri.EscapeDataString(topic ?? string.Empty));
		}
	}
}
