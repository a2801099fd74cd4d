/*
 * Builds a style sheet path from a skin and a control name, checks that the file exists under the
 * site, and registers a link to it through PageHeaderManager. The three public overloads differ
 * only in the control part of the path: the control type's Name or "Common". A skin is required
 * only by the overloads that take one, and HPX is used otherwise. Skins holds the skin names as
 * string constants, and the nested Skins class inherits from it so the same constants can be
 * reached through this class.
 */
using System;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>The names of the control skins the pages ask for.</summary>
	public class Skins
	{
		public const string Black = "Black";
		public const string DRARORO = "DRARORO";
		public const string Dark = "Dark";
		public const string Default = "Default";
		public const string FireFly = "FireFly";
		public const string Forest = "Forest";
		public const string Gray = "Gray";
		public const string Grid = "Grid";
		public const string HPX = "HPX";
		public const string HPXPCCommon = "HPXPCCommon";
		public const string HPXSkin = "HPXSkin";
		public const string Hay = "Hay";
		public const string Hp = "Hp";
		public const string HpX = "HpX";
		public const string Hpx = "Hpx";
		public const string Light = "Light";
		public const string LightBlue = "LightBlue";
		public const string Ltv = "Ltv";
		public const string Office2007 = "Office2007";
		public const string Office2010Silver = "Office2010Silver";
		public const string Ops = "Ops";
		public const string Outlook = "Outlook";
		public const string SKINBASED = "SKINBASED";
		public const string SKINS = "SKINS";
		public const string SilverLightSkin = "SilverLightSkin";
		public const string Simple = "Simple";
		public const string Sunset = "Sunset";
		public const string Telerik = "Telerik";
		public const string Telerik2010 = "Telerik2010";
		public const string ToolBar = "ToolBar";
		public const string USER_SITE_ORANGE = "USER_SITE_ORANGE";
		public const string Vista = "Vista";
		public const string VistaBlue = "VistaBlue";
		public const string Web20 = "Web20";
		public const string Windows7 = "Windows7";
		public const string WindowsVista = "WindowsVista";
		public const string WindowsXP = "WindowsXP";
		public const string Windowsxp = "Windowsxp";
		public const string Windsor = "Windsor";
		public const string Xmetro = "Xmetro";
		public const string Xp = "Xp";
		public const string office2010Silver = "office2010Silver";

		/// <summary>
		/// The protected constructor prevents outside code from creating instances but still allows
		/// the nested Skins class to derive from it.
		/// </summary>
		protected Skins()
		{
		}
	}

	/// <summary>Links a control skin's style sheet, where the site has one (~/Skins/&lt;skin&gt;/&lt;control&gt;.&lt;skin&gt;.css) into the page, once per page.</summary>
	public static class TelerikSkinManagerUtility
	{
		/// <summary>Lets callers name a skin as TelerikSkinManagerUtility.Skins.X.</summary>
		public class Skins : UI.Skins
		{
		}

		public static void RegisterTelerikSkin(Page page, Type controlType)
		{
			// Only the type's Name is used, without its namespace, so a type named RadGrid maps to
			// ~/Skins/HPX/RadGrid.HPX.css.
			RegisterTelerikSkin(page, controlType, UI.Skins.HPX);
		}

		public static void RegisterTelerikSkin(Page page, Type controlType, string skin)
		{
			RegisterStyleSheet(page, controlType.Name, skin);
		}

		/// <summary>A skin that covers no single control type (a style name such as the AJAX panel's).</summary>
		public static void RegisterTelerikSkin(Page page, string skin)
		{
			// With a skin of Black, the path becomes ~/Skins/Black/Common.Black.css.
			RegisterStyleSheet(page, "Common", skin);
		}

		private static void RegisterStyleSheet(Page page, string control, string skin)
		{
			// The skin is used twice, once as the folder and once as the file suffix.
			var path = string.Format("~/Skins/{0}/{1}.{0}.css", skin, control);
			// When the mapped file is missing, nothing is registered and no error is raised.
			if (System.IO.File.Exists(page.MapPath(path)))
			{
				// ResolveUrl turns the path beginning with "~" into a URL under the application
				// for the link.
				PageHeaderManager.RegisterStylesheetLink(page, path, page.ResolveUrl(path), true);
			}
		}
	}
}
