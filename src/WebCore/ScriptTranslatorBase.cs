using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Text.RegularExpressions;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.WebCore
{
	/// <summary>
	/// Serves the site's script files with their resource tokens, written
	/// &lt;%$ Resources:JSResource, Key %&gt;, replaced by the text of the current culture.
	/// </summary>
	public abstract class ScriptTranslatorBase : IHttpHandler
	{
		private static readonly Regex Token = new Regex(@"<%\$\s*Resources\s*:\s*JSResource\s*,\s*(\w+)\s*%>", RegexOptions.Compiled);

		public virtual bool IsReusable
		{
			get { return true; }
		}

		public abstract void ProcessRequest(HttpContext context);

		/// <summary>True when the browser's copy (If-Modified-Since) is as new as the file.</summary>
		protected bool IsClientCached(string physicalPath, HttpContext context)
		{
			DateTime since;
			var header = context.Request.Headers["If-Modified-Since"];
			return header != null
				&& DateTime.TryParse(header, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out since)
				&& TrimMilliseconds(File.GetLastWriteTimeUtc(physicalPath)) <= since;
		}

		protected string ReadFile(string physicalPath)
		{
			return File.ReadAllText(physicalPath);
		}

		/// <summary>Each token becomes the resource text as a JavaScript string body; unknown keys stay as they are.</summary>
		protected string TranslateScript(string text, ResourceManager resources)
		{
			return Token.Replace(text, m =>
			{
				var value = resources.GetString(m.Groups[1].Value);
				return value == null ? m.Value : HttpUtility.JavaScriptStringEncode(value);
			});
		}

		/// <summary>Compresses the response with gzip when the browser accepts it.</summary>
		protected void Compress(HttpContext context)
		{
			var accept = context.Request.Headers["Accept-Encoding"] ?? string.Empty;
			if (accept.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				context.Response.Filter = new GZipStream(context.Response.Filter, CompressionMode.Compress);
				context.Response.AppendHeader("Content-Encoding", "gzip");
			}
		}

		protected void SetHeadersAndCache(string physicalPath, HttpContext context)
		{
			context.Response.ContentType = "application/javascript";
			context.Response.Cache.SetCacheability(HttpCacheability.Public);
			context.Response.Cache.SetLastModified(TrimMilliseconds(File.GetLastWriteTimeUtc(physicalPath)).ToLocalTime());
			context.Response.Cache.VaryByHeaders["Accept-Encoding"] = true;
		}

		private static DateTime TrimMilliseconds(DateTime time)
		{
			return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, time.Kind);
		}
	}
}
