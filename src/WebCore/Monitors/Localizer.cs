using System.Web.UI;

namespace IXVEVO.PC.Web.UI
{
	public static partial class Localizer
	{
		/// <summary>The control's (page's) App_LocalResources text for the key, or the key itself when there is none.</summary>
		public static string Translate(Control control, string key)
		{
			var templateControl = control as TemplateControl;
			return templateControl == null ? key : Core.PageBase.Translate(templateControl, key);
		}
	}
}
