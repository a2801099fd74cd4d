/*
 * Adds script and style sheet references to a page at most once per key per request, tracking the
 * keys in a set kept in page.Items; scripts fall back to ClientScript when the page has no header.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace IXVEVO.PC.Web.UI
{
	/// <summary>Adds script and style sheet references to the page header, once per key.</summary>
	public static class PageHeaderManager
	{
		private const string RegisteredKey = "PageHeaderManager.Registered";

		public static void RegisterJavascriptInclude(Page page, string key, string url)
		{
			// The "js:" and "css:" prefixes keep script and style sheet keys apart, so one key can
			// register both.
			if (!Register(page, "js:" + key))
				return;
			if (page.Header == null)
			{
				page.ClientScript.RegisterClientScriptInclude(typeof(PageHeaderManager), key, url);
				return;
			}
			var script = new HtmlGenericControl("script");
			script.Attributes["type"] = "text/javascript";
			script.Attributes["src"] = url;
			page.Header.Controls.Add(script);
		}

		public static void RegisterStylesheetLink(Page page, string key, string url, bool addInFront)
		{
			// Without a header the key is still marked, so later calls with it also add nothing.
			if (!Register(page, "css:" + key) || page.Header == null)
				return;
			var link = new HtmlLink { Href = url };
			link.Attributes["rel"] = "stylesheet";
			link.Attributes["type"] = "text/css";
			if (addInFront)
				page.Header.Controls.AddAt(0, link);
			else
				page.Header.Controls.Add(link);
		}

		public static void RegisterJavascript(Page page, Type type, string script)
		{
			// A fresh Guid key each call means repeated scripts all run.
			ScriptManager.RegisterStartupScript(page, type, Guid.NewGuid().ToString(), script, true);
		}

		private static bool Register(Page page, string key)
		{
			var keys = page.Items[RegisteredKey] as HashSet<string>;
			if (keys == null)
				page.Items[RegisteredKey] = keys = new HashSet<string>();
			return keys.Add(key);
		}
	}
}
