/*
 * Sets up the topology preview user control on every load. It gives the presenter for the current
 * run the four fixed texts below, then registers its own script and shared scripts and stylesheets
 * on the hosting page. Only on the first, non-postback load is the request's topologyId copied
 * into a hidden field, so later postbacks carry the value in the form rather than reading the
 * query string again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Topology.Core.Graph;
using IXVEVO.LT.Topology.UI.Model;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.SiS.Integration;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.WebControls;
using yWorks.Canvas.Model;
using yWorks.Drawing;
using yWorks.yFiles.Graph.Web;
using yWorks.yFiles.IO.GraphML.IOHandler;
using yWorks.yFiles.UI.Model;
using IXVEVO.PC.Online.PresentationModel.Model;
using IXVEVO.LT.Topology.UI.Model;
using yWorks.Graph.DataMapper;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Web.UI.Common;

namespace IXVEVO.PC.Web.UI.Online
{
    public partial class OnlineTopologyPreviewControl : OnlineViewBaseControl
    {
        private Presenter _presenter;

        #region | Fields |

        /// <summary>
        /// Fixed texts passed to Presenter.InitializeTopologyPresenter on every load;
        /// OnlineTopologyPreviewPage keeps its own copies of the same four values.
        /// </summary>
        protected string GraphNamePrefix = "SiteScope Monitors on ";
        private string TopologyGraphsCategory = "Topology Graphs";
        private string MonitorStatusMsrName = "max monitor status (Node Status)";
        private string SiSMonitorName = "SiteScope Monitors";
        #endregion



        #region | Events |

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the registrations, on postbacks too, so the presenter is initialized on
            // every request that loads this control.
            Presenter.InitializeTopologyPresenter(TopologyGraphsCategory, GraphNamePrefix, SiSMonitorName, MonitorStatusMsrName);
            // Each include is registered against the parent's Page with a key name and a URL that
            // ResolveUrl resolves from the application root.
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "OnlineTopologyPreviewControl.ascx.js", ResolveUrl("~/Online/View/OnlineTopologyPreviewControl.ascx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "dialogService.js", ResolveUrl("~/HTML/Common/js/services/dialogService.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "smallDirectives.js", ResolveUrl("~/HTML/Common/js/directives/smallDirectives.js"));
            PageHeaderManager.RegisterJavascriptInclude(this.Parent.Page, "localization.js", ResolveUrl("~/HTML/StartPage/js/localization.js"));
            PageHeaderManager.RegisterStylesheetLink(this.Parent.Page, "HPXStyleSheet.css", ResolveUrl("~/General/HPXStyleSheet.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this.Parent.Page, "FontsSettings.css", ResolveUrl("~/General/FontsSettings.css"), true);
            PageHeaderManager.RegisterStylesheetLink(this.Parent.Page, "OnlineTopologyPreviewControl.css", ResolveUrl("~/Online/View/OnlineTopologyPreviewControl.css"), true);
            
            // On postbacks the hidden field keeps the value it already holds, so the topologyId is
            // read from the request only once.
            if (!this.Page.IsPostBack)
            {
                hidTopologyId.Value = Convert.ToString(HttpContext.Current.Request["topologyId"]);
            }
        }
        #endregion
        #region | Presenter Properties |
      
        /// <summary>
        /// A presenter object
        /// </summary>
        public Presenter Presenter
        {
            get
            {
                // With no assigned presenter, every read looks one up by RunId and does not store
                // it in _presenter; a missing RunId converts to 0, and a non-numeric one makes
                // Convert.ToInt32 throw FormatException.
                if (_presenter == null)
                {
                    return PresenterManager.GetMainPresenter(Convert.ToInt32(HttpContext.Current.Request["RunId"]));
                }

                return _presenter;
            }
            set
            {
                // Assigning a presenter replaces the RunId lookup for the rest of this instance's
                // life.
                _presenter = value;
            }
        }

        #endregion I Presenter Properties |

        #region | Additional Graph Event Handlers |

        protected void OnGraphSelectionChanged(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
