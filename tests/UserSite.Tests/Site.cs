using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace UserSite.Tests
{
	/// <summary>Starts the site as README does (start.sh: nginx and the FastCGI server on loopback) on free ports.</summary>
	public sealed class SiteFixture : IDisposable
	{
		private Process _site;

		public SiteFixture()
		{
			Root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(Root, "start.sh")))
				Root = Path.GetDirectoryName(Root.TrimEnd('/'));
			// Mono's FastCGI server now and then dies while it compiles the first page: the site is started
			// once more on other ports before the tests are given up.
			if (!Start() && !Start())
				throw new InvalidOperationException("The site did not start.");
		}

		private bool Start()
		{
			var httpPort = FreePort();
			var start = new ProcessStartInfo("/bin/sh", "start.sh") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			start.EnvironmentVariables["HTTP_PORT"] = httpPort.ToString();
			start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
			RunDir = Path.Combine(Root, "run", "test-" + httpPort);
			start.EnvironmentVariables["RUN_DIR"] = RunDir;
			start.EnvironmentVariables["PC_ROOT_DIRECTORY"] = PCRoot;
			_site = Process.Start(start);
			_site.OutputDataReceived += (s, e) => { };
			_site.ErrorDataReceived += (s, e) => { };
			_site.BeginOutputReadLine();
			_site.BeginErrorReadLine();
			BaseUri = new Uri(string.Format("http://127.0.0.1:{0}/loadtest/", httpPort));
			for (var tries = 0; ; tries++)
			{
				try
				{
					using (var client = new HttpClient())
						if (client.GetAsync(new Uri(BaseUri, "General/WebServices.aspx")).Result.StatusCode == HttpStatusCode.OK)
							return true;
				}
				catch (AggregateException)
				{
				}
				if (tries > 120 || _site.HasExited)
				{
					Dispose();
					return false;
				}
				Thread.Sleep(500);
			}
		}

		public string Root { get; private set; }
		public Uri BaseUri { get; private set; }

		/// <summary>This site's own folder: nginx files and the server stand-in's installation root.</summary>
		public string RunDir { get; private set; }

		public string PCRoot
		{
			get { return Path.Combine(RunDir, "pc"); }
		}

		public Browser NewBrowser()
		{
			return new Browser(BaseUri);
		}

		public void Dispose()
		{
			Process.Start("kill", "-TERM " + _site.Id).WaitForExit();
			_site.WaitForExit(10000);
			try
			{
				Directory.Delete(RunDir, true);
			}
			catch (Exception)
			{
			}
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<SiteFixture>
	{
	}

	/// <summary>What the site answered.</summary>
	public class Page
	{
		public Uri Url;
		public HttpStatusCode Status;
		public string Html;
		public byte[] Body;
		public string ContentType;
		/// <summary>The name a download is saved under, or null.</summary>
		public string FileName;
		/// <summary>Where a redirect pointed, when the browser did not follow it.</summary>
		public string Location;

		public string Text(string id)
		{
			var m = Regex.Match(Html, "<[^>]+ id=\"[^\"]*" + id + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}
	}

	/// <summary>A browser session: cookies, GETs, and postbacks that send the form's fields back.</summary>
	public class Browser
	{
		private readonly Uri _base;
		private readonly CookieContainer _cookies = new CookieContainer();

		public Browser(Uri baseUri)
		{
			_base = baseUri;
		}

		/// <summary>The value of the cookie that the site set for its pages, or null.</summary>
		public string Cookie(string name)
		{
			var cookie = _cookies.GetCookies(_base)[name];
			return cookie == null ? null : cookie.Value;
		}

		public Page Get(string path, bool follow = true)
		{
			return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(_base, path)), follow);
		}

		/// <summary>Posts the page's form back as __doPostBack(target, argument) would, with the given fields changed.</summary>
		public Page PostBack(Page page, string target, string argument = "", IDictionary<string, string> fields = null)
		{
			var form = FormFields(page.Html);
			form["__EVENTTARGET"] = target;
			form["__EVENTARGUMENT"] = argument;
			return Post(page, form, fields);
		}

		/// <summary>Posts the page's form back as a click on the named submit button would.</summary>
		public Page Click(Page page, string buttonName, IDictionary<string, string> fields = null)
		{
			var form = FormFields(page.Html);
			form[buttonName] = "x";
			return Post(page, form, fields);
		}

		/// <summary>A POST of the page's own script (which sends the site's XSRF header), not of its form.</summary>
		public Page Post(string path, HttpContent content, bool follow = true)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, new Uri(_base, path)) { Content = content };
			request.Headers.Add("X-XSRF-HEADER", "1");
			return Send(request, follow);
		}

		private Page Post(Page page, Dictionary<string, string> form, IDictionary<string, string> fields)
		{
			if (fields != null)
				foreach (var field in fields)
				{
					var name = form.Keys.FirstOrDefault(k => k == field.Key || k.EndsWith("$" + field.Key)) ?? field.Key;
					if (field.Value == null)
						form.Remove(name);
					else
						form[name] = field.Value;
				}
			var action = Regex.Match(page.Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value;
			var url = new Uri(page.Url, HttpUtility.HtmlDecode(action));
			return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) }, true);
		}

		/// <summary>The form's values as a browser would send them (no submit buttons).</summary>
		public static Dictionary<string, string> FormFields(string html)
		{
			var form = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
			{
				var name = Attribute(input.Value, "name");
				var type = (Attribute(input.Value, "type") ?? "text").ToLowerInvariant();
				if (name == null || type == "submit" || type == "button" || type == "image" || type == "file")
					continue;
				if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(input.Value, "\\schecked(=|\\s|/?>)"))
					continue;
				form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
			}
			foreach (Match select in Regex.Matches(html, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				var name = Attribute(select.Groups[1].Value, "name");
				var option = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*>");
				if (name != null && option.Success)
					form[name] = Attribute(option.Value, "value");
			}
			foreach (Match area in Regex.Matches(html, "<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				var name = Attribute(area.Groups[1].Value, "name");
				if (name != null)
					form[name] = HttpUtility.HtmlDecode(area.Groups[2].Value);
			}
			return form;
		}

		private static string Attribute(string tag, string name)
		{
			var m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		private Page Send(HttpRequestMessage request, bool follow)
		{
			using (var handler = new HttpClientHandler { CookieContainer = _cookies, AllowAutoRedirect = follow, AutomaticDecompression = DecompressionMethods.GZip })
			using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(120) })
			{
				var response = client.SendAsync(request).Result;
				var body = response.Content.ReadAsByteArrayAsync().Result;
				return new Page
				{
					Url = response.RequestMessage.RequestUri,
					Status = response.StatusCode,
					Body = body,
					Html = System.Text.Encoding.UTF8.GetString(body),
					ContentType = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.MediaType,
					FileName = response.Content.Headers.ContentDisposition == null ? null : response.Content.Headers.ContentDisposition.FileName.Trim('"'),
					Location = response.Headers.Location == null ? null : response.Headers.Location.ToString()
				};
			}
		}
	}
}
