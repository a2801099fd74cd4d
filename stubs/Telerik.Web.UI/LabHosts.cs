// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it: a tab found by its text, and a page view that shows a page of the site in a frame.
using System.Linq;
using System.Web.UI;

namespace Telerik.Web.UI
{
	public partial class RadTabCollection
	{
		public RadTab FindTabByText(string text)
		{
			return this.FirstOrDefault(t => t.Text == text);
		}
	}

	public partial class RadPageView
	{
		/// <summary>The address of the page the view shows in a frame ("" or null: the view's own controls).</summary>
		public string ContentUrl { get; set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (string.IsNullOrEmpty(ContentUrl))
			{
				base.RenderContents(writer);
				return;
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveUrl(ContentUrl));
			writer.RenderBeginTag(HtmlTextWriterTag.Iframe);
			writer.RenderEndTag();
		}
	}
}
