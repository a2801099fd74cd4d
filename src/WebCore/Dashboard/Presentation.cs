using System.Collections.Generic;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Layout;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation
{
	/// <summary>A grid's state that the session keeps for a kind of list: the page it showed.</summary>
	public class GridSettingsCollection
	{
		public int CurrentPageIndex { get; set; }
	}

	/// <summary>The columns a grid shows, as the session keeps them.</summary>
	public class GridColumnsSettingsCollection : List<string>
	{
	}

	public abstract partial class iPCViewControl
	{
		/// <summary>Sets a context menu item's image, as SetImage does a toolbar item's.</summary>
		protected void SetImage(Telerik.Web.UI.RadMenuItem item, string imageUrl)
		{
			item.ImageUrl = imageUrl;
		}

		/// <summary>The view (web part) that shows the control, or null when the control is not on the dashboard.</summary>
		protected virtual BasePCItem CurrentWebPart
		{
			get
			{
				var control = Parent;
				while (control != null && !(control is BasePCItem))
					control = control.Parent;
				return control as BasePCItem;
			}
		}

		/// <summary>The definition of the view that shows the control.</summary>
		protected PCWebItem CurrentPCWebItem
		{
			get { return CurrentWebPart == null ? null : CurrentWebPart.PCWebItem; }
		}

		protected iPCTemplate CurrentTemplate
		{
			get { return IPC == null ? null : IPC.CurrentTemplate; }
		}

		/// <summary>True on the test management perspective.</summary>
		protected bool IsTestPlanTemplate
		{
			get { return CurrentTemplate != null && CurrentTemplate.ID == (int)PCEntity.Template.TestManagement; }
		}

		public virtual string WebPartID
		{
			get { return CurrentWebPart == null ? null : CurrentWebPart.WebPartID; }
		}

		protected static string iPCPresenterKey
		{
			get { return UserSite.TypedSession.iPCPresenterKey; }
		}
	}
}
