/*
 * Builds the head of a page meant to be shown in an iframe, loading the client libraries the
 * online topology view needs. These are jQuery, AngularJS with its route module, mxGraph, ui-grid,
 * ui-bootstrap, and the topology splitter, data, host-property and designer scripts and styles.
 * Everything is added in Page_Load on every request, with no postback check.
 */
using System;
using System.Web.UI;
using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.Web.UI.UserSite.Online.View
{
    public partial class OnlineTopologyPageForIframe : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Script is added at the top of the page header; it must come before
            // mxClient.js loads, which reads mxBasePath.
            this.Page.Header.Controls.AddAt(0, new LiteralControl("<script type=\"text/javascript\">mxBasePath = '/loadtest/Lib/mxgraph';</script>"));

            // jQuery is registered ahead of AngularJS here.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "jquery-2.1.1.min", ResolveUrl("~/Lib/jQuery/jQuery.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "angular.min.js", ResolveUrl("~/Lib/angular/angular.min.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "mxClient.js", ResolveUrl("~/Lib/mxgraph/js/mxClient.js"));
            // angular-route and ui-grid are AngularJS modules, so they are registered after
            // angular.min.js.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "angular-route.min.js", ResolveUrl("~/Lib/angular/angular-route.min.js"));
            // The ui-grid stylesheet is registered next to its script, and each topology
            // stylesheet comes just before its matching script.
            PageHeaderManager.RegisterStylesheetLink(this.Page, "ui-grid-4.0.4.min.css", ResolveUrl("~/Lib/ng-grid/ui-grid-4.0.4.min.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "ui-grid-4.0.4.min.js", ResolveUrl("~/Lib/ng-grid/ui-grid-4.0.4.min.js"));
            PageHeaderManager.RegisterStylesheetLink(this.Page, "splitter.css", ResolveUrl("~/topology/splitter.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "splitter.js", ResolveUrl("~/topology/splitter.js"));
            // The topology scripts come after the libraries they run on.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "staticData.js", ResolveUrl("~/topology/staticData.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "hostProperties.js", ResolveUrl("~/topology/hostProperties.js"));
            PageHeaderManager.RegisterStylesheetLink(this.Page, "topologyDesigner.css", ResolveUrl("~/topology/topologyDesigner.css"), true);
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "topologyDesigner.js", ResolveUrl("~/topology/topologyDesigner.js"));
            // ui-bootstrap-tpls is also an AngularJS module, registered last.
            PageHeaderManager.RegisterJavascriptInclude(this.Page, "ui-bootstrap-tpls-0.10.0.min.js", ResolveUrl("~/Lib/ui-bootstrap/ui-bootstrap-tpls-0.10.0.min.js"));
        }
    }
}
