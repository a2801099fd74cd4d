using System;
using System.Web;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>Local-resource texts for code that is not itself a page or control (handlers, helpers).</summary>
	public static class Localizer
	{
		/// <summary>
		/// The text of the key in the local resources of the source's page or control, or, for any other source,
		/// of the requested file (e.g. a handler's .ashx); the key itself when there is none.
		/// </summary>
		public static string Translate(object source, string key)
		{
			var control = source as TemplateControl ?? (source is Control ? ((Control)source).TemplateControl : null);
			string path = control != null ? control.AppRelativeVirtualPath : HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath;
			object text = null;
			try
			{
				text = HttpContext.GetLocalResourceObject(VirtualPathUtility.ToAbsolute(path), key);
			}
			catch (Exception)
			{
			}
			return text as string ?? key;
		}
	}
}
