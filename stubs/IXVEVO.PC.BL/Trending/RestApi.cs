// Stand-in for the server's project REST API (GET /rest/domains/{domain}/projects/{project}/{collection}[/{id}]) that the trend API proxy forwards to: answers from the server stand-in's runs and trend reports as JSON.
using System;
using System.Linq;
using System.Net;
using System.Web;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Trending.Business.ReportManagement;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.Api
{
    public partial class RestApiStandIn : IHttpHandler, IHttpModule
    {
        /// <summary>Answers the GET requests under the site's "rest/" path.</summary>
        public void Init(HttpApplication app)
        {
            app.PostAuthenticateRequest += (s, e) =>
            {
                var context = ((HttpApplication)s).Context;
                if (context.Request.HttpMethod != "GET" || context.Request.Path.IndexOf("/rest/", StringComparison.OrdinalIgnoreCase) < 0)
                    return;
                ProcessRequest(context);
                ((HttpApplication)s).CompleteRequest();
            };
        }

        public void Dispose()
        {
        }

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json";
            var path = context.Request.Path;
            var start = path.IndexOf("/rest/", StringComparison.OrdinalIgnoreCase);
            var parts = path.Substring(start + 6).Trim('/').Split('/');
            // domains/{domain}/projects/{project}/{collection}[/{id}]
            if (parts.Length < 5 || parts[0] != "domains" || parts[2] != "projects")
            {
                Reply(context, HttpStatusCode.NotFound, new { Error = "Unknown resource " + path });
                return;
            }
            var project = parts[3];
            int id = 0;
            if (parts.Length > 5 && !int.TryParse(parts[5], out id))
            {
                Reply(context, HttpStatusCode.BadRequest, new { Error = "The id must be a number." });
                return;
            }
            object[] entities;
            lock (StandInData.Sync)
            {
                switch (parts[4])
                {
                    case "runs":
                        entities = RunData.All.Where(r => r.Project == project && (id == 0 || r.Id == id))
                            .Select(r => (object)new { r.Id, r.Name, r.TestId, r.State }).ToArray();
                        break;
                    case "trend-reports":
                        entities = ReportsManager.Store.Where(r => (r.Project ?? project) == project && (id == 0 || r.ID == id))
                            .Select(r => (object)new { Id = r.ID, r.Name, r.Description, r.LastModified }).ToArray();
                        break;
                    default:
                        Reply(context, HttpStatusCode.NotFound, new { Error = "Unknown collection " + parts[4] });
                        return;
                }
            }
            if (id != 0 && entities.Length == 0)
                Reply(context, HttpStatusCode.NotFound, new { Error = string.Format("{0} {1} was not found.", parts[4], id) });
            else if (id != 0)
                Reply(context, HttpStatusCode.OK, entities[0]);
            else
                Reply(context, HttpStatusCode.OK, new { entities, TotalResults = entities.Length });
        }

        private static void Reply(HttpContext context, HttpStatusCode status, object body)
        {
            context.Response.StatusCode = (int)status;
            context.Response.Write(JsonConvert.SerializeObject(body));
        }
    }
}
