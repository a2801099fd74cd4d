using System;
using System.Configuration;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>A button that opens the help page of its topic in a new window.</summary>
	public class HelpButton : Button
	{
		public string Topic { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (string.IsNullOrEmpty(OnClientClick))
			{
				var helpUrl = ConfigurationManager.AppSettings["HelpUrl"] ?? "/loadtest/Help/";
				OnClientClick = string.Format("window.open('{0}?topic={1}','Help');return false;", helpUrl, Uri.EscapeDataString(Topic ?? string.Empty));
			}
		}
	}
}

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	/// <summary>A check box with the site's label and state helpers.</summary>
	public class CheckBoxHPX : CheckBox
	{
		public void SetCheckBoxLabel(string label)
		{
			Text = label;
		}

		public void SetCheckBoxState(bool isChecked)
		{
			Checked = isChecked;
		}

		public bool GetCheckBoxState()
		{
			return Checked;
		}

		public void DisableCheckBox()
		{
			Enabled = false;
		}
	}
}
