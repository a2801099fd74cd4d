/*
 * Forwards a GET from the browser to the REST service of the current domain and project. The
 * target is resolved from the "endpoint" value against the project URI, and a 400 is returned if
 * it cannot be formed or its scheme and server differ from the project URI. The call carries the
 * session and SSO cookies plus fixed headers; the remote body is written back, and a non-success
 * status is copied.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;
using IXVEVO.PC.Security.Common.Utils;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Web.UI.Logic.Trending;

namespace IXVEVO.PC.Web.UI.UserSite.Trending
{
	/// <summary>
	/// Summary description for ThinApiHandler.
	/// </summary>
	public class ThinAPIHandler : IHttpHandler, IRequiresSessionState
	{
		private static readonly UriTemplate _uriTemplate = new UriTemplate("/rest/domains/{domain}/projects/{project}/");

		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			var baseAddress = new Uri(AppContext.Current.UriPrefix);

			var parameters = new NameValueCollection { { "domain", AppContext.Current.Domain }, { "project", AppContext.Current.Project } };
			var uri = _uriTemplate.BindByName(baseAddress, parameters);

			Uri requestUri;
			// A missing endpoint becomes the empty string, which resolves to the project URI
			// itself. An absolute endpoint on another host or port fails the comparison.
			if (!Uri.TryCreate(uri, context.Request["endpoint"] ?? string.Empty, out requestUri)
				|| Uri.Compare(requestUri, uri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) != 0)
			{
				context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
				return;
			}

			using (var handler = new HttpClientHandler())
			{
				handler.CookieContainer = new CookieContainer();

				using (var client = new HttpClient(handler) { BaseAddress = uri })
				{
					// The PtAl header carries the value from MD5HashCalculator for the current
					// user name.
					string md5Ptal = MD5HashCalculator.ComputeHashValue(AppContext.Current.UserName, "UTF-8");
					client.DefaultRequestHeaders.Accept.Clear();
					client.DefaultRequestHeaders.Add("Accept", "application/json; schema=alm-web");
					client.DefaultRequestHeaders.Add("X-QC-Flow-Context", AppContext.Current.ContextId.ToString());
					client.DefaultRequestHeaders.Add("PtAl", md5Ptal);

					string lwsso = SSOWrapper.Instance.CreateToken(SSOWrapper.Integration.QCJSSO, AppContext.Current.UserName);

					// The QCSession and LWSSO cookies are bound to the base address, so the
					// container sends them with requests under that URI.
					handler.CookieContainer.Add(client.BaseAddress, new Cookie("QCSession", AppContext.Current.SessionToken));
					handler.CookieContainer.Add(client.BaseAddress, new Cookie("LWSSO_COOKIE_KEY", lwsso));

					var responseTask = client.GetAsync(requestUri);
					responseTask.Wait();

					HttpResponseMessage response = responseTask.Result;

					Task<string> stringReadTask = response.Content.ReadAsStringAsync();

					// The body is written in every case; the status is copied only on failure, so
					// a success keeps the default 200.
					context.Response.Write(stringReadTask.Result);

					if (!response.IsSuccessStatusCode)
					{
						context.Response.StatusCode = (int)response.StatusCode;
					}

					context.Response.Flush();
				}
			}
		}
	}
}
