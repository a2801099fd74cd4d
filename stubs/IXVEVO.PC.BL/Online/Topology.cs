// Stand-in for the topology of a running test as the online topology view draws it: the server's topology (its nodes, their layout and monitor groups, Seed/dialogs.json), the topology model that reads it, and a plain stand-in of the graph renderer (nodes drawn as links, no image); the online presenter's graph per monitored node and its monitor states.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Xml;
using IXVEVO.LT.Topology.Core.Graph;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Online.PresentationModel.Model;
using yWorks.yFiles.UI.Model;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A node of a topology: a server of the tested application and the monitoring group of its monitors.</summary>
    public partial class TopologyNodeRecord
    {
        public string Id { get; set; }
        public string Caption { get; set; }
        public string Host { get; set; }
        public string SisGroup { get; set; }
    }

    public partial class TopologyRecord
    {
        public List<TopologyNodeRecord> Nodes { get; set; }
    }

    internal static class TopologyXml
    {
        public static string Data(TopologyRecord record)
        {
            var doc = new XmlDocument();
            var nodes = doc.AppendChild(doc.CreateElement("topology")).AppendChild(doc.CreateElement("nodes"));
            foreach (var node in record.Nodes ?? new List<TopologyNodeRecord>())
            {
                var element = (XmlElement)nodes.AppendChild(doc.CreateElement("node"));
                element.SetAttribute("id", node.Id);
                foreach (var property in new[] { Tuple.Create("caption", node.Caption), Tuple.Create("host_name", node.Host ?? string.Empty) })
                {
                    var p = (XmlElement)element.AppendChild(doc.CreateElement("property"));
                    p.SetAttribute("name", property.Item1);
                    p.SetAttribute("value", property.Item2);
                }
            }
            return doc.OuterXml;
        }

        /// <summary>The nodes in a row, in GraphML.</summary>
        public static string Layout(TopologyRecord record)
        {
            if (record.Nodes == null || record.Nodes.Count == 0)
                return string.Empty;
            return "<graphml><graph>" + string.Concat(record.Nodes.Select((n, i) => string.Format("<node id=\"{0}\" x=\"{1}\" y=\"0\"/>", System.Security.SecurityElement.Escape(n.Id), i * 120))) + "</graph></graphml>";
        }
    }
}

namespace IXVEVO.PC.BL.Topologies
{
    public partial interface ITopology
    {
        int Id { get; }
        string Name { get; }
        /// <summary>The topology's nodes and their properties (XML).</summary>
        string Data { get; }
        /// <summary>Where the nodes are drawn (GraphML).</summary>
        string Layout { get; }
        /// <summary>The monitor sets: each node's monitoring group ("node=group;...").</summary>
        string MonitorSets { get; }
        string SisUrl { get; }
    }

    public partial class TopologyEntity : ITopology
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
        public string Layout { get; set; }
        public string MonitorSets { get; set; }
        public string SisUrl { get; set; }
    }

    public partial interface ITopologyBL
    {
        /// <summary>Throws when the server has no such topology.</summary>
        ITopology Get(int id);
    }

    public partial class TopologyBL : ITopologyBL
    {
        public ITopology Get(int id)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Topologies.FirstOrDefault(t => t.Id == id && !t.IsFolder);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Topology {0} was not found.", id));
                return new TopologyEntity
                {
                    Id = record.Id, Name = record.Name, Data = TopologyXml.Data(record), Layout = TopologyXml.Layout(record),
                    MonitorSets = string.Join(";", (record.Nodes ?? new List<TopologyNodeRecord>()).Select(n => n.Id + "=" + n.SisGroup)),
                    SisUrl = string.Format("{0}://{1}:{2}/SiteScope", record.SisSSL == "Y" ? "https" : "http", record.SisServer, record.SisPort)
                };
            }
        }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial class TopologyNodeProperties
    {
        public string Name { get; set; }
    }

    public partial interface ITopology
    {
        /// <summary>The topology's nodes by id.</summary>
        IDictionary<string, TopologyNodeProperties> NodesProperties { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class Topology
    {
        public IDictionary<string, Api.TopologyNodeProperties> NodesProperties
        {
            get
            {
                lock (StandInData.Sync)
                {
                    var record = DialogsData.Data.Topologies.FirstOrDefault(t => t.Id == Id);
                    return (record == null || record.Nodes == null ? new List<TopologyNodeRecord>() : record.Nodes).ToDictionary(n => n.Id, n => new Api.TopologyNodeProperties { Name = n.Caption });
                }
            }
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    public partial class Presenter
    {
        private List<TopologyNodeRecord> TopologyNodes
        {
            get
            {
                int id;
                if (!int.TryParse(View.TopologyId, out id))
                    id = Run.TopologyId ?? 0;
                lock (StandInData.Sync)
                {
                    var record = DialogsData.Data.Topologies.FirstOrDefault(t => t.Id == id);
                    return record == null || record.Nodes == null ? new List<TopologyNodeRecord>() : record.Nodes.ToList();
                }
            }
        }

        /// <summary>Adds to the category a graph "&lt;prefix&gt;&lt;node&gt;" for each monitored node of the run's topology.</summary>
        public void InitializeTopologyPresenter(string category, string graphNamePrefix, string monitorName, string measurementName)
        {
            var view = View;
            view.TopologyGraphPrefix = measurementName;
            foreach (var node in TopologyNodes.Where(n => !string.IsNullOrEmpty(n.SisGroup)))
            {
                var title = graphNamePrefix + node.Caption;
                if (!view.Graphs.Any(g => g.Title == title))
                    view.Graphs.Add(new Graph { ID = "node:" + node.Id, Title = title, Category = category, Source = "node:" + node.Id });
            }
        }

        /// <summary>Shows and selects the graph of the node's monitors; false when the node has none.</summary>
        public bool TrySelectGraph(string nodeName, out Graph graph)
        {
            graph = View.Graphs.FirstOrDefault(g => g.Source != null && g.Source.StartsWith("node:") && g.Title.EndsWith(nodeName));
            if (graph == null)
                return false;
            SelectGraph(graph.ID);
            return true;
        }

        /// <summary>"OK" for a node with monitors, "-1" (no monitor) for the others.</summary>
        public IDictionary<string, string> GetMonitorsStatusVector(IList<string> nodeNames)
        {
            var nodes = TopologyNodes;
            return nodeNames.Distinct().ToDictionary(n => n, n => nodes.Any(node => node.Caption == n && !string.IsNullOrEmpty(node.SisGroup)) ? "OK" : "-1");
        }
    }
}

namespace IXVEVO.PC.Security.SSO
{
    public partial class SSOWrapper
    {
        /// <summary>A token for a URL of the integration.</summary>
        public string CreateToken4URL(Integration integration, string userName)
        {
            return "token=" + Uri.EscapeDataString(CreateToken(integration, userName));
        }
    }
}

namespace IXVEVO.PC.SiS.Integration
{
    public enum Platform
    {
        Windows,
        Unix
    }
}

namespace Topaz.Reporter
{
    /// <summary>The reporter's validator (named by the pre-run screen; nothing of it is used).</summary>
    public partial class Validator
    {
    }
}

namespace IXVEVO.LT.Topology.Core
{
    public partial class Env
    {
        public static readonly Env Instance = new Env();

        /// <summary>The topology class model (the stand-in's model has no classes of its own).</summary>
        public object ClassModel
        {
            get { return this; }
        }
    }

    public static partial class EnvFactory
    {
        public static void InitializeEnvironment(string name)
        {
        }
    }
}

namespace IXVEVO.LT.Topology.Core.MonitorSet
{
    public partial class MonitorSetProperties
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public object GetProperty(string name)
        {
            object value;
            return _properties.TryGetValue(name, out value) ? value : null;
        }

        internal void Set(string name, object value)
        {
            _properties[name] = value;
        }
    }

    public partial class MonitorSet
    {
        public MonitorSetProperties Properties { get; } = new MonitorSetProperties();
    }

    public static partial class MonitorSets
    {
        /// <summary>The one monitor set of the text "node=group;...", with its map of nodes to monitoring groups.</summary>
        public static List<MonitorSet> Deserialize(string text)
        {
            var set = new MonitorSet();
            set.Properties.Set("nodeToSiSGroupMap", (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) as IDictionary<string, string>);
            return new List<MonitorSet> { set };
        }
    }
}

namespace IXVEVO.LT.Topology.Core.Graph
{
    public partial class TopologyProperty
    {
        public string Name { get; set; }
        public string ValueString { get; set; }
    }

    public partial class TopologyProperties
    {
        private readonly List<TopologyProperty> _properties = new List<TopologyProperty>();

        public TopologyProperty Find(string name)
        {
            return _properties.FirstOrDefault(p => p.Name == name);
        }

        public TopologyProperty this[string name]
        {
            get { return Find(name) ?? new TopologyProperty { Name = name, ValueString = string.Empty }; }
        }

        internal void Add(string name, string value)
        {
            _properties.Add(new TopologyProperty { Name = name, ValueString = value });
        }
    }

    public partial class TopologyNode
    {
        public string Id { get; set; }
        public TopologyProperties Properties { get; } = new TopologyProperties();
    }

    public partial class TopologyNodes : List<TopologyNode>
    {
        public TopologyNode Find(string id)
        {
            return this.FirstOrDefault(n => n.Id == id);
        }
    }

    /// <summary>A topology's nodes read from its XML.</summary>
    public partial class TopologyGraph
    {
        public TopologyGraph(object classModel)
        {
        }

        public TopologyNodes Nodes { get; } = new TopologyNodes();

        public void LoadFromXml(XmlElement root)
        {
            foreach (XmlElement element in root.SelectNodes("nodes/node"))
            {
                var node = new TopologyNode { Id = element.GetAttribute("id") };
                foreach (XmlElement property in element.SelectNodes("property"))
                    node.Properties.Add(property.GetAttribute("name"), property.GetAttribute("value"));
                Nodes.Add(node);
            }
        }
    }
}

namespace IXVEVO.LT.Topology.IO.Serialization
{
    /// <summary>Writes a node's style into GraphML (the stand-in's nodes have no style).</summary>
    public partial class TopologyNodeStyleSerializer
    {
    }

    /// <summary>Reads a node's style from GraphML for the topology's nodes.</summary>
    public partial class TopologyNodeStyleDeserializer
    {
        public TopologyNodeStyleDeserializer(TopologyNodes nodes)
        {
        }
    }
}

namespace IXVEVO.LT.Topology.UI.Model
{
    public static partial class NodeHelper
    {
        public static string GetNodeId(INode node)
        {
            return node.Id;
        }
    }
}

namespace yWorks.Canvas.Model
{
    public partial interface IModelItem
    {
    }
}

namespace yWorks.yFiles.UI.Model
{
    public partial interface INode : yWorks.Canvas.Model.IModelItem
    {
        string Id { get; }
    }

    public partial interface IGraph
    {
        IList<INode> Nodes { get; }
    }

    public partial class GraphNode : INode
    {
        public string Id { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public partial class DefaultGraph : IGraph
    {
        public IList<INode> Nodes { get; } = new List<INode>();
    }
}

namespace yWorks.Graph.DataMapper
{
    public partial interface IMapper<TKey, TValue>
    {
        TValue this[TKey key] { get; }
        void SetValue(TKey key, TValue value);
    }

    public partial class DictionaryMapper<TKey, TValue> : IMapper<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                return _values.TryGetValue(key, out value) ? value : default(TValue);
            }
        }

        public void SetValue(TKey key, TValue value)
        {
            _values[key] = value;
        }
    }
}

namespace yWorks.yFiles.IO.GraphML.IOHandler
{
    /// <summary>Reads the nodes of a GraphML document into a graph.</summary>
    public partial class GraphMLIOHandler
    {
        public bool SupportUserTags { get; set; }

        public void RegisterSerializer(object serializer)
        {
        }

        public void RegisterDeserializer(object deserializer)
        {
        }

        public void AddNamespace(string prefix, string uri)
        {
        }

        /// <summary>
        /// Only the id, x and y attributes of each node element are read here, with 0 for a
        /// coordinate that is missing or does not parse; edges, data keys and the serializers,
        /// deserializers and namespaces registered above, which this stub ignores, play no part in
        /// reading. yFiles' handler reads the whole GraphML document.
        /// </summary>
        public void Read(IGraph graph, XmlDocument document)
        {
            foreach (XmlElement node in document.SelectNodes("//*[local-name()='node']"))
            {
                double x, y;
                double.TryParse(node.GetAttribute("x"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x);
                double.TryParse(node.GetAttribute("y"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y);
                graph.Nodes.Add(new GraphNode { Id = node.GetAttribute("id"), X = x, Y = y });
            }
        }
    }
}

namespace yWorks.yFiles.Graph.Web
{
    /// <summary>What a node links to when it is drawn.</summary>
    public partial class LinkInfo
    {
        public const string HtmlReference = "href";
        public const string HtmlAlt = "alt";

        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
    }

    /// <summary>Plain stand-in of the graph renderer: each node is drawn as a link with its link attributes; zoom is kept, no image is made.</summary>
    public partial class GraphControl : System.Web.UI.WebControls.WebControl
    {
        private IGraph _graph = new DefaultGraph();

        public GraphControl() : base(HtmlTextWriterTag.Div)
        {
        }

        public IGraph Graph
        {
            get { return _graph; }
            set { _graph = value ?? new DefaultGraph(); }
        }

        public System.Drawing.Drawing2D.SmoothingMode SmoothingMode { get; set; }
        public System.Drawing.Text.TextRenderingHint TextRenderingHint { get; set; }
        public string ImageFileHandler { get; set; }
        public bool Dynamic { get; set; }
        public bool DeliverMouseClicks { get; set; }
        public yWorks.Graph.DataMapper.IMapper<yWorks.Canvas.Model.IModelItem, LinkInfo> LinkInfoMapper { get; set; }

        public float Zoom
        {
            get { return ViewState["Zoom"] == null ? 1f : (float)ViewState["Zoom"]; }
            set { ViewState["Zoom"] = value; }
        }

        /// <summary>Zooms so that the nodes (120 units apart in a row) fit the size.</summary>
        public void FitContents(int width, int height)
        {
            // The stub assumes the row layout and does not measure the graph's bounds as yFiles
            // does: the content width is 120 per node, or 120 for an empty graph, and the height
            // is a fixed 100. For example, 5 nodes fitted into 300×200 give min(300/600, 200/100)
            // = 0.5. The 0.01 floor keeps the zoom positive when the width or height is 0.
            var contentWidth = Math.Max(1, Graph.Nodes.Count) * 120f;
            Zoom = Math.Max(0.01f, Math.Min(width / contentWidth, height / 100f));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute("data-zoom", Zoom.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (var node in Graph.Nodes)
            {
                var link = LinkInfoMapper == null ? null : LinkInfoMapper[node];
                if (link != null)
                    foreach (var attribute in link.Attributes.Where(a => a.Key != LinkInfo.HtmlAlt))
                        writer.AddAttribute(attribute.Key, attribute.Value);
                writer.AddAttribute("id", ClientID + "_" + node.Id);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                string alt;
                writer.WriteEncodedText(link != null && link.Attributes.TryGetValue(LinkInfo.HtmlAlt, out alt) ? alt : node.Id);
                writer.RenderEndTag();
            }
        }
    }
}
