using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.PCS.Common.DB.Utilities;

namespace IXVEVO.PC.Web.UI.UserSite.Templates
{
	public partial class DragableFrame : UserControl
	{
		/// <summary>
		/// Determines whether the frame can be moved or not. 
		/// </summary>
		public bool DragableFrameEnabled { get; set; }
		/// <summary>
		/// When dragging is off, the frame markup and its script are left out of the output
		/// entirely.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			DragableFrameAndScript.Visible = DragableFrameEnabled;
		}
	}
}
