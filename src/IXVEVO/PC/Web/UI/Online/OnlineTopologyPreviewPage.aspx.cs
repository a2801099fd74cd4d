/*
 * Shows a stored topology as a clickable graph for a running test and answers its client commands.
 * On first load it fetches the topology named by the request's topologyId into session, reads its
 * GraphML layout into the GraphControl that OnInit creates, fits the view with a capped zoom and
 * gives every node a client click link. TopologyData, HostData and XmlData are built on first
 * access and cached in fields of this page instance, so each request rebuilds them. Later
 * callbacks map a clicked node id to its caption and ask the presenter to select a matching graph,
 * or build a URL for editing the node's monitors; postbacks change the zoom or fit again. Width
 * must come with every request, while Height is kept in a hidden field after the first load.
 */
using IXVEVO.LT.Logger;
using IXVEVO.LT.Topology.Core;
using IXVEVO.LT.Topology.Core.Graph;
using IXVEVO.LT.Topology.IO.Serialization;
using IXVEVO.LT.Topology.UI.Model;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.SiS.Integration;
using yWorks.Canvas.Model;
using yWorks.Drawing;
using yWorks.yFiles.Graph.Web;
using yWorks.yFiles.IO.GraphML.IOHandler;
using IXVEVO.PC.Web.UI.WebControls;
using System;
using System.Xml;
using yWorks.yFiles.UI.Model;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using yWorks.Graph.DataMapper;
using IXVEVO.PC.Online.PresentationModel.Model;
using System.Web;
using System.Reflection;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Online.PresentationModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using BL = IXVEVO.PC.BL;
using IXVEVO.PC.Web.UI.Common;

namespace IXVEVO.PC.Web.UI.Online
{
    public partial class OnlineTopologyPreviewPage : PageBase, IPostBackCommandTarget
    {
        #region | Logger |

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineTopologyPreviewPage));


        #endregion

        #region | Snapshot Graph |

        /// <summary>
        /// Caches behind TopologyData, HostData and XmlData; null until the matching property is
        /// first read during this request.
        /// </summary>
        protected TopologyGraph _topologyData;
        protected TopologyGraph _hostsData;
        protected XmlDocument _xmlData;
        /// <summary>
        /// Request size used by PrepareOnlineTopologyPreview for the first fit; the public Width
        /// and Height properties are set separately in Page_Load.
        /// </summary>
        private int _width;
        private int _height;
        private GraphMLIOHandler _handler;
        /// <summary>
        /// Same fixed texts the preview control passes; handed to the presenter on every load.
        /// </summary>
        protected string GraphNamePrefix = "SiteScope Monitors on ";
        private string TopologyGraphsCategory = "Topology Graphs";
        private string MonitorStatusMsrName = "max monitor status (Node Status)";
        private string SiSMonitorName = "SiteScope Monitors";

        #region | Private Properties |

        private IGraph Graph
        {
            get { return TopologyGraphControl.Graph; }
        }

        #endregion | Private Properties |

        /// <summary>
        /// Online topology graph control
        /// </summary>
        public GraphControl TopologyGraphControl
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current online topology object
        /// </summary>
        public BL.Topologies.ITopology Topology
        {
            // Reads what LoadTopology stored in session, so the topology survives postbacks; the
            // as-cast gives null when nothing is stored or the value has another type.
            get { return Session["OnlineTopology"] as BL.Topologies.ITopology; }

        }

        /// <summary>
        /// Gets the current online topology data
        /// </summary>
        public TopologyGraph TopologyData
        {
            get
            {
                // Parses Topology.Data on first access; throws if no topology is in session or
                // Data is not well-formed XML.
                if (_topologyData == null)
                {
                    // Load the online topology xml into _topologyData.
                    string topologyData = Topology.Data;
                    var topologyXml = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities that the
                    // stored text refers to.
                    topologyXml.XmlResolver = null;
                    topologyXml.LoadXml(topologyData);
                    // Reads Env.Instance.ClassModel, which Page_Load prepares through EnvFactory
                    // before any of this page's handlers use the topology.
                    _topologyData = new TopologyGraph(Env.Instance.ClassModel);
                    _topologyData.LoadFromXml(topologyXml.DocumentElement);
                }

                return _topologyData;
            }
        }

        /// <summary>
        /// Gets the current online topology hosts data
        /// </summary>
        public TopologyGraph HostData
        {
            get
            {
                if (_hostsData == null)
                {
                    // Built from whatever XmlData holds when first read: the empty host skeleton,
                    // or the layout if PrepareOnlineTopologyPreview has already loaded it into
                    // XmlData.
                    _hostsData = new TopologyGraph(Env.Instance.ClassModel);
                    _hostsData.LoadFromXml(XmlData.DocumentElement);
                }

                return _hostsData;
            }
        }

        /// <summary>
        /// Gets the current online topology xml data
        /// </summary>
        public XmlDocument XmlData
        {
            get
            {
                if (_xmlData == null)
                {
                    // Starts as an empty topology-hosts document with one empty nodes element;
                    // PrepareOnlineTopologyPreview later replaces its whole content through
                    // LoadXml on this same instance.
                    var groupmlXml = new StringBuilder();
                    groupmlXml.Append("<topology-hosts><nodes>");
                    groupmlXml.Append("</nodes></topology-hosts>");
                    _xmlData = new XmlDocument();
                    _xmlData.XmlResolver = null;
                    _xmlData.LoadXml(groupmlXml.ToString());
                }

                return _xmlData;
            }
        }

        /// <summary>
        /// Graph Width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Graph Height
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Selected Monitor on 1st page load 
        /// </summary>
        public string SelectedMonitorOnFirstLoad { get; set; }
        #endregion

        #region Presenter Definition
        private Presenter _presenter;
        public Presenter Presenter
        {
            get
            {
                if (_presenter == null)
                {
                    return PresenterManager.GetMainPresenter(Convert.ToInt32(HttpContext.Current.Request["RunId"]));
                }

                return _presenter;
            }
            set
            {
                _presenter = value;
            }
        }
        #endregion

        #region | Page Events |

        protected override void OnInit(EventArgs e)
        {
            // Created on every request, before base.OnInit, because a dynamically added control
            // has to exist again on each postback for its view state and events to be restored.
            TopologyGraphControl = CreateTopologyGraphControl();
            updPreviewPageBody.ContentTemplateContainer.Controls.Add(TopologyGraphControl);

            base.OnInit(e);
        }

        static private GraphControl CreateTopologyGraphControl()
        {
            // The 10×10 pixel size is not changed anywhere in this class; FitGraphContents adjusts
            // only the zoom.
            return new GraphControl
            {
                ID = "OnlineTopologyGraphControl",
                SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality,
                TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias,
                ImageFileHandler = "image.ashx",
                Width = System.Web.UI.WebControls.Unit.Pixel(10),
                Height = System.Web.UI.WebControls.Unit.Pixel(10)
                
            };
        }

        /// <summary>
        /// Page load event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs first on every request, before the presenter and the topology XML are used.
            EnvFactory.InitializeEnvironment("web");

            Presenter.InitializeTopologyPresenter(TopologyGraphsCategory, GraphNamePrefix, SiSMonitorName, MonitorStatusMsrName);
            PageHeaderManager.RegisterJavascriptInclude(this, "OnlineTopologyPreviewPage.aspx.js", ResolveUrl("~/Online/View/OnlineTopologyPreviewPage.aspx.js"));

            if (!this.Page.IsPostBack)
            {
                int topologyId = Convert.ToInt32(HttpContext.Current.Request["topologyId"]);
                // LoadTopology returns false only when resolving the business layer or its Get
                // call throws. Server.Transfer then ends this response, so the height handling
                // below is not reached on that path.
                bool wasLoaded = LoadTopology(topologyId);

                if (wasLoaded)
                {
                    PrepareOnlineTopologyPreview();
                    EnableClickOnTopologyNodes();
                    // Taken after the graph and its click links are prepared, as the presenter's
                    // current selection at first load.
                    SelectedMonitorOnFirstLoad = Presenter.GetSelectedGraph().Title;
                }
                else
                {
                    // The requested topology doesn't exist.
                    TopologyGraphControl.Visible = false;
                    updPanelEmptyTopology.Visible = true;
                    Server.Transfer("../Topology/TopologyPreviewErrorPage.aspx?&message=TopologyPreviewError_Missing.ascx", true);
                }

                // Read from the query string only once and kept in _hidPageHeight; the read below
                // restores it on every request, so ?height=500 yields Height 500 on every later
                // postback.
                Height = int.Parse(HttpContext.Current.Request["height"]);
                _hidPageHeight.Value = Height.ToString();
            }

            Height = Convert.ToInt32(_hidPageHeight.Value);
            // Read on every request, postbacks included; int.Parse throws if width is missing or
            // not a whole number.
            Width  = int.Parse(HttpContext.Current.Request["width"]);

            // Both command buttons route their commands to this page's HandleCallBackCommand and
            // HandlePostBackCommand.
            _uiGeneralCommandButton.RegisterCommandTarget(this);
            _uiCommandButton.RegisterCommandTarget(this);
        }

        #endregion
        #region | Loading Topology |

        /// <summary>
        /// Load online topology from DB
        /// </summary>
        /// <param name="id">Topology Id</param>
        /// <returns>true incase of success, else false</returns>
        private bool LoadTopology(int id)
        {
            // Returns false only if an exception is thrown; its message is logged and the session
            // keeps the topology it held before.
            _logger.Entry("LoadOnlineTopology()");
            bool result;

            try
            {
                _logger.Info("Getting topology from BL");
                BL.Topologies.ITopologyBL topologyBL = (ITopologyBL)BL.BLRegistry.Resolve<ITopologyBL>();
                // A null result from Get is stored as well and still counts as success.
                Session["OnlineTopology"] = topologyBL.Get(id);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                _logger.Error(ex.Message);
            }
            _logger.Exit("LoadOnlineTopology()");

            return result;
        }

        /// <summary>
        /// Prepare Online Topology and add it to the UI tab
        /// </summary>
        private void PrepareOnlineTopologyPreview()
        {
            // Parsed again here from the request; int.Parse throws if width or height is missing.
            _width = int.Parse(HttpContext.Current.Request["width"]);
            _height = int.Parse(HttpContext.Current.Request["height"]);

            TopologyGraphControl.Dynamic = true;
            TopologyGraphControl.DeliverMouseClicks = false; // So client click events could be catched

            // An empty layout leaves the graph empty, skips fitting and leaves
            // _hidInitialZoomLevel unset.
            if (!string.IsNullOrEmpty(Topology.Layout))
            {
                XmlData.LoadXml(Topology.Layout);
                // Must come after XmlData holds the layout and before Read; creating the handler
                // reads TopologyData, which parses the session topology.
                CreateIoHandler();
                _handler.Read(Graph, XmlData);
                TopologyGraphControl.Graph = Graph;
                FitGraphContents(_width, _height);
            }
        }

        private void CreateIoHandler()
        {
            // Registers the topology node style serializer, a deserializer built over
            // TopologyData.Nodes, and the TopologyNS / tdns namespace pair used when reading the
            // layout.
            _handler = new GraphMLIOHandler();
            _handler.SupportUserTags = true;
            _handler.RegisterSerializer(new TopologyNodeStyleSerializer());
            _handler.RegisterDeserializer(new TopologyNodeStyleDeserializer(TopologyData.Nodes));
            _handler.AddNamespace("TopologyNS", "tdns");
        }

        /// <summary>
        /// This method resizes the zoom in order to fit the graph window
        /// </summary>
        private void FitGraphContents(float width, float height)
        {
            // FitContents picks a zoom for the given area, then the zoom is capped at 0.67: a
            // fitted 1.2 becomes 0.67, while 0.4 stays 0.4.
            TopologyGraphControl.FitContents((int) width, (int) height);
            TopologyGraphControl.Zoom = Math.Min(0.67f, TopologyGraphControl.Zoom);
            // Stored with invariant culture so the decimal separator is always a dot, whatever the
            // server culture.
            _hidInitialZoomLevel.Value =
                Convert.ToString(TopologyGraphControl.Zoom, CultureInfo.InvariantCulture.NumberFormat);
        }

        #endregion

        #region | Handle Call Back and Post Back - commands |
        /// <summary>
        /// Handles the call back command.
        /// </summary>
        /// <param name="commandButtonId">The command button id.</param>
        /// <param name="command">The command.</param>
        /// <param name="parameters">The parameters.</param>
        public string HandleCallBackCommand(string commandButtonId, string command, string parameters)
        {
            // Unknown commands return an empty string; a null command throws on ToLower.
            string result = string.Empty;
            switch (command.ToLower())
            {
                // Only writes two log lines and returns an empty string.
                case "updatestates":
                    _logger.Info("Update Monitors Status stated");
                    _logger.Info("Update Monitors Status ended");
                    break;
                case "nodeclick":
                    // parameters holds the clicked node's id; that node's caption names the graph
                    // to select. The result is empty when TrySelectGraph finds no match, and an
                    // unknown id throws on the lookup.
                    string clickedNodeName = TopologyData.Nodes.Find(parameters).Properties.Find("caption").ValueString;
                    Graph graph;
                    if (Presenter.TrySelectGraph(clickedNodeName, out graph))
                    {
                        result = graph.Title;
                    }
                    break;
                case "editmonitors":
                    // The result is the built edit URL, then "&", then the token from
                    // GetAuthenticationToken.
                    result = BuildSiSUrl(parameters) + "&" + GetAuthenticationToken();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Handles the post back command.
        /// </summary>
        /// <param name="commandButtonId">The command button id.</param>
        /// <param name="command">The command.</param>
        /// <param name="parameters">The parameters.</param>
        public virtual void HandlePostBackCommand(string commandButtonId, string command, string parameters)
        {
            switch (command.ToLower())
            {
                case "zoom":
                    // parameters is parsed with invariant culture, so "0.5" means one half.
                    TopologyGraphControl.Zoom = float.Parse(parameters, CultureInfo.InvariantCulture.NumberFormat);
                    break;

                case "fitcontents":
                    // parameters is "width|height": "800|600" fits to 800 by 600, "abc|600" to 0
                    // by 600. A value without '|' makes paramArray[1] throw
                    // IndexOutOfRangeException.
                    string[] paramArray = parameters.Split(new char[] { '|' });
                    float tmpWidth;
                    float width = float.TryParse(paramArray[0], out tmpWidth) ? tmpWidth : 0f;
                    float tmpHeight;
                    float height = float.TryParse(paramArray[1], out tmpHeight) ? tmpHeight : 0f;
                    FitGraphContents(width, height);
                    break;
            }
        }
        #endregion

        #region | Enable Node Click Event Definition |

        /// <summary>
        /// Allow the user to click the graph nodes
        /// </summary>
        private void EnableClickOnTopologyNodes()
        {
            // A new mapper replaces any earlier one, so only the links made in this pass exist.
            TopologyGraphControl.LinkInfoMapper = new DictionaryMapper<IModelItem, LinkInfo>();
            foreach (INode node in TopologyGraphControl.Graph.Nodes)
            {
                var linkInfo = new LinkInfo();
                string nodeId = NodeHelper.GetNodeId(node);
                // Every node id in the drawn graph must exist in TopologyData with a caption
                // property, or this lookup throws.
                string nodeName = TopologyData.Nodes.Find(nodeId).Properties.Find("caption").ValueString;
                
                // return false stops the browser from following the "#" href, so a click only runs
                // the two client functions with the node id.
                linkInfo.Attributes["onclick"] = String.Format("javascript:AssignNodeProperties(\"{0}\");ShowFocusOverlay(this); return false", nodeId);
                linkInfo.Attributes[LinkInfo.HtmlReference] = "#";
                linkInfo.Attributes[LinkInfo.HtmlAlt] = nodeName;
                // Every node starts with monitorstate -1 and carries its id in topologynodeid,
                // both as attributes on its rendered link.
                linkInfo.Attributes["monitorstate"] = Convert.ToString(-1);
                linkInfo.Attributes["topologynodeid"] = nodeId;

                TopologyGraphControl.LinkInfoMapper.SetValue(node, linkInfo);
            }

        }
        #endregion

        #region | See it in SiS Additions |

        /// <summary>
        /// returns the SiS url as taken from the topology
        /// </summary>
        protected string SiSUrl
        {
            get
            {
                // Throws when no topology is in session.
                return Topology.SisUrl;

            }
        }

        public string GetAuthenticationToken()
        {
            // Token text that HandleCallBackCommand appends after "&" to the monitor edit URL.
            return SSOWrapper.Instance.CreateToken4URL(SSOWrapper.Integration.SIS23, "pcuser");
        }


        /// <summary>
        /// Creates the URL used in the See it in SiS menu item
        /// </summary>
        /// <param name="topologyNodeId">topology node Id</param>
        /// <returns>See it in SiS url</returns>
        private string BuildSiSUrl(string topologyNodeId)
        {
            // The node id must exist in TopologyData; host_name decides whether a remote part is
            // added to the URL.
            string hostName = TopologyData.Nodes.Find(topologyNodeId).Properties["host_name"].ValueString;
            IXVEVO.PC.SiS.Integration.Platform platform = IXVEVO.PC.SiS.Integration.Platform.Windows;
            // Reads nodeToSiSGroupMap from the first deserialized monitor set, so the topology
            // needs at least one. A node missing from the map leaves mpGroupValue null, and
            // StringBuilder.Replace with null removes {$sisGroupId}, which yields "mpGroup=".
            var MpGroupDictionary = (IDictionary<string, string>)IXVEVO.LT.Topology.Core.MonitorSet.MonitorSets.Deserialize(Topology.MonitorSets)[0].Properties.GetProperty("nodeToSiSGroupMap");
            string mpGroupValue = "";
            MpGroupDictionary.TryGetValue(topologyNodeId, out mpGroupValue);

            var builder = new StringBuilder("{$sis_url}/jsp/invalidateSessionAndLogin.jsp?redirectUrl=&sis_silent_login_type=LT&lt_user_name={$lt_user_name}&integration_name=LT&mpGroup={$sisGroupId}&edit_permissons={$edit_permissons}");
            bool isRemote = false;
            string platformStr = "NT";
            // With platform set to Windows, platformStr stays "NT"; host "db01" appends
            // "&defaultRemote=NT_db01" after replacement.
            if (!string.IsNullOrEmpty(hostName))
            {
                isRemote = true;
                builder.Append("&defaultRemote={$platform}_{$remoteName}");
                if (platform == IXVEVO.PC.SiS.Integration.Platform.Unix)
                {
                    platformStr = "UNIX";
                }
            }

            string[] parameters = new string[] {

            "{$sis_url}", SiSUrl,
            "{$lt_user_name}", "PerformanceCenter",
            "{$sisGroupId}", mpGroupValue,
            "{$edit_permissons}", bool.TrueString,
            "{$remoteName}",hostName
            };

            // Values pair with the placeholders in order: each even entry is a placeholder and the
            // entry after it is its value.
            return ReplaceUrlWithValues(builder, parameters, isRemote, platformStr, hostName);
        }



        /// <summary>
        /// Builds the SiS edit url string
        /// </summary>
        private static string ReplaceUrlWithValues(StringBuilder url, string[] parameters, bool isRemote,
            string platform, string remoteName)
        {
            StringBuilder stringBuilder = url;

            // Walks the array in pairs; with 10 entries, i takes 0, 2, 4, 6 and 8, and an odd last
            // entry would be skipped.
            for (int i = 0; i <= parameters.Length - 2; i = i + 2)
            {
                // StringBuilder.Replace changes the builder in place, so the caller's builder is
                // changed as well.
                stringBuilder = stringBuilder.Replace(parameters[i], parameters[i + 1]);
            }


            // {$remoteName} is already filled by the loop; {$platform} appears only in the remote
            // part.
            if (isRemote)
            {
                stringBuilder = stringBuilder.Replace("{$platform}", platform);
                stringBuilder = stringBuilder.Replace("{$remoteName}", remoteName);
            }
            return stringBuilder.ToString();
        }

        #endregion
    }
}
