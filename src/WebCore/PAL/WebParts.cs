using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.Data.Fetchers;
using Newtonsoft.Json;

// The web-part pages' manager and zones. Mono's System.Web has web parts but no manager, zones or part
// collections, so the site's code in IXVEVO.PC.Web.UI.* binds these names to the classes below.
namespace IXVEVO.PC.Web.UI
{
	public class WebPartDisplayMode
	{
		public WebPartDisplayMode(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>The display modes of a web-part page.</summary>
	public abstract class WebPartManager : Control
	{
		public static readonly WebPartDisplayMode BrowseDisplayMode = new WebPartDisplayMode("Browse");
		public static readonly WebPartDisplayMode DesignDisplayMode = new WebPartDisplayMode("Design");
	}

	public class WebPartCollection : ReadOnlyCollection<WebPart>
	{
		public WebPartCollection(IList<WebPart> parts) : base(parts)
		{
		}
	}

	/// <summary>A zone of a web-part page: it shows its web parts one under the other.</summary>
	public abstract class WebPartZoneBase : WebControl
	{
		public WebPartZoneBase() : base(HtmlTextWriterTag.Div)
		{
		}

		public WebPartCollection WebParts
		{
			get { return new WebPartCollection(Controls.OfType<WebPart>().ToList()); }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			WebControls.AJAXWebPartManager.GetCurrentWebPartManager(Page).RegisterZone(this);
		}
	}

	public class WebPartZone : WebPartZoneBase
	{
	}

	/// <summary>
	/// A web part that was added, moved or deleted. System.Web's own WebPart.Zone is typed with a zone class
	/// Mono lacks, so the site's handlers read the zone through this class's web part.
	/// </summary>
	public class WebPartEventArgs : EventArgs
	{
		public WebPartEventArgs(WebControls.BaseWebPart webPart)
		{
			WebPart = webPart;
		}

		public WebControls.BaseWebPart WebPart { get; private set; }
	}

	public delegate void WebPartEventHandler(object sender, WebPartEventArgs e);
}

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>
	/// The web-part manager of a page: it adds, moves and deletes the page's web parts and keeps where
	/// each is, with its personalizable properties, in the personalization store, per page and user
	/// (or for all users when the page's personalization is global).
	/// </summary>
	public class AJAXWebPartManager : WebPartManager
	{
		private readonly List<WebPartZoneBase> _zones = new List<WebPartZoneBase>();
		private List<StoredWebPart> _stored;
		private bool _isDirty;

		public event WebPartCancelEventHandler WebPartDeleting;
		public event WebPartEventHandler WebPartDeleted;
		public event WebPartEventHandler WebPartMoved;
		public event WebPartEventHandler WebPartAdded;

		public WebPartDisplayMode DisplayMode { get; set; }

		public IList<WebPartZoneBase> Zones
		{
			get { return _zones; }
		}

		public WebPartCollection WebParts
		{
			get { return new WebPartCollection(_zones.SelectMany(z => z.WebParts).ToList()); }
		}

		public static AJAXWebPartManager GetCurrentWebPartManager(Page page)
		{
			return page.Items[typeof(AJAXWebPartManager)] as AJAXWebPartManager;
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			DisplayMode = BrowseDisplayMode;
			Page.Items[typeof(AJAXWebPartManager)] = this;
			Page.SaveStateComplete += (s, a) => Save();
		}

		/// <summary>Adds the zone and the stored web parts that belong in it.</summary>
		internal void RegisterZone(WebPartZoneBase zone)
		{
			_zones.Add(zone);
			foreach (var stored in Stored.Where(s => s.Zone == zone.ID).OrderBy(s => s.Index))
			{
				var type = Type.GetType(stored.Type);
				if (type == null)
					continue;
				var part = (WebPart)Activator.CreateInstance(type);
				part.ID = stored.Id;
				part.Title = stored.Title;
				foreach (var property in PersonalizableProperties(type))
				{
					string value;
					if (stored.Properties.TryGetValue(property.Name, out value))
						property.SetValue(part, JsonConvert.DeserializeObject(value, property.PropertyType), null);
				}
				zone.Controls.Add(part);
			}
		}

		public WebPart AddWebPart(WebPart webPart, WebPartZoneBase zone, int zoneIndex)
		{
			if (string.IsNullOrEmpty(webPart.ID))
				webPart.ID = "wp" + Guid.NewGuid().ToString("N");
			zone.Controls.AddAt(Math.Min(zoneIndex, zone.Controls.Count), webPart);
			_isDirty = true;
			if (WebPartAdded != null)
				WebPartAdded(this, new WebPartEventArgs(webPart as BaseWebPart));
			return webPart;
		}

		public void MoveWebPart(WebPart webPart, WebPartZoneBase zone, int zoneIndex)
		{
			webPart.Parent.Controls.Remove(webPart);
			zone.Controls.AddAt(Math.Min(zoneIndex, zone.Controls.Count), webPart);
			_isDirty = true;
			if (WebPartMoved != null)
				WebPartMoved(this, new WebPartEventArgs(webPart as BaseWebPart));
		}

		public void DeleteWebPart(WebPart webPart)
		{
			var args = new WebPartCancelEventArgs(webPart);
			if (WebPartDeleting != null)
				WebPartDeleting(this, args);
			if (args.Cancel || webPart.Parent == null)
				return;
			if (webPart is BaseWebPart)
				((BaseWebPart)webPart).DeletedFrom = (WebPartZoneBase)webPart.Parent;
			webPart.Parent.Controls.Remove(webPart);
			_isDirty = true;
			if (WebPartDeleted != null)
				WebPartDeleted(this, new WebPartEventArgs(webPart as BaseWebPart));
		}

		/// <summary>Marks the web parts' properties changed, so that they are stored.</summary>
		public void SetDirty()
		{
			_isDirty = true;
		}

		/// <summary>The stored web parts of zones that are not on the page stay as they were.</summary>
		private void Save()
		{
			if (!_isDirty && !_zones.SelectMany(z => z.WebParts).Any())
				return;
			var zoneIds = new HashSet<string>(_zones.Select(z => z.ID));
			var parts = Stored.Where(s => !zoneIds.Contains(s.Zone)).ToList();
			foreach (var zone in _zones)
			{
				var index = 0;
				foreach (var part in zone.WebParts)
				{
					var stored = new StoredWebPart { Id = part.ID, Type = part.GetType().AssemblyQualifiedName, Zone = zone.ID, Index = index++, Title = part.Title };
					foreach (var property in PersonalizableProperties(part.GetType()))
						stored.Properties[property.Name] = JsonConvert.SerializeObject(property.GetValue(part, null));
					parts.Add(stored);
				}
			}
			var record = BLRegistry.Resolve<IPersonalization>();
			record.UserName = StoreUser;
			record.Path = StorePath;
			record.EntityID = -1;
			record.Data = JsonConvert.SerializeObject(parts);
			new PersonalizationFetcher().Persist(record);
			_stored = parts;
		}

		private List<StoredWebPart> Stored
		{
			get
			{
				if (_stored == null)
				{
					var record = new PersonalizationFetcher().Get(StoreUser, StorePath, -1);
					_stored = record == null || string.IsNullOrEmpty(record.Data)
						? new List<StoredWebPart>()
						: JsonConvert.DeserializeObject<List<StoredWebPart>>(record.Data);
				}
				return _stored;
			}
		}

		/// <summary>Shared web parts are kept under no user.</summary>
		private string StoreUser
		{
			get
			{
				var page = Page as IXVEVO.PC.PAL.PresentationModel.ReportingPersistPageBase;
				return page != null && page.IsGlobalPersonaliztion ? "" : AppContext.Current.UserName.ToLower();
			}
		}

		private string StorePath
		{
			// The dashboard keeps a layout per perspective.
			get { var dashboard = Page as IXVEVO.PC.Web.Presentation.Common.iPCPersistPage; return "WebParts:" + (dashboard != null ? dashboard.WebPartManagerPath : Page.AppRelativeVirtualPath); }
		}

		private static IEnumerable<PropertyInfo> PersonalizableProperties(Type type)
		{
			return type.GetProperties().Where(p => p.CanRead && p.CanWrite && p.IsDefined(typeof(PersonalizableAttribute), true));
		}

		private class StoredWebPart
		{
			public StoredWebPart()
			{
				Properties = new Dictionary<string, string>();
			}

			public string Id { get; set; }
			public string Type { get; set; }
			public string Zone { get; set; }
			public int Index { get; set; }
			public string Title { get; set; }
			public Dictionary<string, string> Properties { get; set; }
		}
	}

	/// <summary>A web part of the site: its size in the layout, its legend, and the control it hosts.</summary>
	public partial class BaseWebPart : WebPart
	{
		/// <summary>The id of the view the web part shows (its element's in the report's tab).</summary>
		[Personalizable]
		public string WebPartID { get; set; }

		[Personalizable]
		public string WebPartZoneID { get; set; }

		[Personalizable]
		public int WebPartIndex { get; set; }

		[Personalizable]
		public bool IsFullScreen { get; set; }

		[Personalizable]
		public bool IsFullHeigth { get; set; }

		[Personalizable]
		public bool IsFullWidth { get; set; }

		[Personalizable]
		public bool LegendEnabled { get; set; }

		/// <summary>The zone that holds the web part, or null.</summary>
		public new WebPartZoneBase Zone
		{
			get { return Parent as WebPartZoneBase ?? DeletedFrom; }
		}

		/// <summary>The web part's place among its zone's web parts, or -1.</summary>
		public new int ZoneIndex
		{
			get { return Zone == null ? -1 : Zone.WebParts.IndexOf(this); }
		}

		/// <summary>The control that the web part shows, or null until its children are created.</summary>
		public Control HostedControl { get; protected set; }

		/// <summary>Half the width and half the height of the tab.</summary>
		public void SetNormalSize()
		{
			IsFullScreen = false;
			IsFullHeigth = false;
			IsFullWidth = false;
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			EnsureChildControls();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "WebPart");
			// The view's id, which the client's view menu posts back in HidActiveWebPartID.
			writer.AddAttribute("data-webpartid", WebPartID ?? "");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "WebPartTitle");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.WriteEncodedText(Title ?? "");
			writer.RenderEndTag();
			RenderChildren(writer);
			writer.RenderEndTag();
		}
	}

	/// <summary>The zones of a report tab.</summary>
	public partial class LayoutManagemnt
	{
		/// <summary>
		/// A table of two zones side by side, "&lt;tab&gt;_0_A_Zone" and "&lt;tab&gt;_0_C_Zone", each
		/// alone in its cell; zones is set to them.
		/// </summary>
		public static Table GetZonesLayout(int tabId, int width, bool isAllowEdit, ref IList<WebPartZone> zones)
		{
			var table = new Table { ID = string.Format("{0}_Layout", tabId), Width = Unit.Pixel(width) };
			var row = new TableRow();
			zones = new List<WebPartZone>();
			foreach (var column in new[] { "A", "C" })
			{
				var zone = new WebPartZone { ID = string.Format("{0}_0_{1}_Zone", tabId, column) };
				var cell = new TableCell { VerticalAlign = VerticalAlign.Top };
				cell.Controls.Add(zone);
				row.Cells.Add(cell);
				zones.Add(zone);
			}
			table.Rows.Add(row);
			return table;
		}
	}
}
