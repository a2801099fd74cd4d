// Stand-in for the server's monitor library: a monitor's measurements XML (its counters and its <monitorData> properties) and the measurements the monitor engine finds, answered from Seed/monitors.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager.Monitors;

namespace IXVEVO.PC.MonitorProfileManager
{
    /// <summary>Reads and edits measurements XML: &lt;PerformanceMonitor&gt; holding &lt;monitorData&gt; (&lt;prop name&gt;&lt;value/&gt;&lt;/prop&gt;...) and the selected &lt;counter id name OnlinePresentationName/&gt; elements.</summary>
    public static partial class MonitorHelper
    {
        public static bool AddNewCounter(XElement selectedMeasurementsTree, string counterId, string counterName, string presentationName, string tagName)
        {
            return AddNewCounter(selectedMeasurementsTree, counterId, counterName, null, presentationName, tagName);
        }

        /// <summary>Adds the counter unless one of that id is selected already; true when added.</summary>
        public static bool AddNewCounter(XElement selectedMeasurementsTree, string counterId, string counterName, string counterDescription, string presentationName, string tagName)
        {
            if (FindSelectedCounterNodeById(selectedMeasurementsTree, counterId) != null)
                return false;
            var counter = new XElement(tagName, new XAttribute("id", counterId), new XAttribute("name", counterName ?? ""));
            if (!string.IsNullOrEmpty(counterDescription))
                counter.Add(new XAttribute("desc", counterDescription));
            counter.Add(new XAttribute("OnlinePresentationName", string.IsNullOrEmpty(presentationName) ? counterName ?? "" : presentationName));
            selectedMeasurementsTree.Add(counter);
            return true;
        }

        public static bool RemoveCounter(XElement selectedMeasurementsTree, string counterId)
        {
            var counter = FindSelectedCounterNodeById(selectedMeasurementsTree, counterId);
            if (counter == null)
                return false;
            counter.Remove();
            return true;
        }

        public static XElement FindSelectedCounterNodeById(XElement selectedMeasurementsTree, string counterId)
        {
            return selectedMeasurementsTree.Elements().FirstOrDefault(e => (e.Name == "counter" || e.Name == "measurement") && (string)e.Attribute("id") == counterId);
        }

        public static XElement getCounterXmlElementById(XElement selectedMeasurementsTree, string counterId)
        {
            return FindSelectedCounterNodeById(selectedMeasurementsTree, counterId);
        }

        public static string GetUnformattedXmlString(XElement element)
        {
            return element.ToString(SaveOptions.DisableFormatting);
        }

        public static string GetNodePropertyValue(XElement node, string propName)
        {
            var prop = node.Elements("prop").FirstOrDefault(p => (string)p.Attribute("name") == propName);
            return prop == null ? null : (string)prop.Element("value");
        }

        /// <summary>The destination machine of a network delay monitor's first counter.</summary>
        public static string GetDestinationFromMeasurementsXml(string measurementsXML)
        {
            var counter = XElement.Parse(measurementsXML).Elements("counter").FirstOrDefault();
            return counter == null ? null : GetNodePropertyValue(counter, "destination");
        }

        public static string GetDestinationFromMeasurementsXml(string measurementsXML, string counterId)
        {
            var counter = FindSelectedCounterNodeById(XElement.Parse(measurementsXML), counterId);
            return counter == null ? null : GetNodePropertyValue(counter, "destination");
        }

        /// <summary>Selects counter "object|counter|instance" (its name shown as "counter (object instance)").</summary>
        public static bool BuildAndAddNewCounter(XElement selectedMeasurementsTree, string objectName, string instanceName, string counterName, bool isOracle, string tagName, XElement availableMeasurementsTree)
        {
            var id = string.IsNullOrEmpty(instanceName) ? string.Format("{0}|{1}", objectName, counterName) : string.Format("{0}|{1}|{2}", objectName, counterName, instanceName);
            var presentationName = string.Format("{0} ({1} {2})", counterName, objectName, instanceName);
            if (isOracle)
                return AddNewOracleCounter(selectedMeasurementsTree, objectName, instanceName, counterName, id, presentationName, tagName, availableMeasurementsTree);
            return AddNewCounter(selectedMeasurementsTree, id, counterName, presentationName, tagName);
        }

        /// <summary>Selects an Oracle counter under the id and presentation name that the available tree gives it, where it has them.</summary>
        public static bool AddNewOracleCounter(XElement selectedMeasurementsTree, string objectName, string instanceName, string counterName, string counterId, string presentationName, string tagName, XElement availableMeasurementsTree)
        {
            var available = availableMeasurementsTree == null ? null : availableMeasurementsTree.Elements("object").Where(o => (string)o.Attribute("name") == objectName)
                .SelectMany(o => o.Elements("object")).Where(i => (string)i.Attribute("name") == instanceName)
                .SelectMany(i => i.Elements("counter")).FirstOrDefault(c => (string)c.Attribute("name") == counterName);
            if (available != null)
            {
                counterId = (string)available.Attribute("id") ?? counterId;
                presentationName = (string)available.Attribute("OnlinePresentationName") ?? presentationName;
            }
            return AddNewCounter(selectedMeasurementsTree, counterId, counterName, presentationName, tagName);
        }

        public static string GetAvailableMeasurements(IMonitorProfileManager manager, int profileId, int monitorId, int runId, GeneralMonitorProperties monitorProperties)
        {
            return manager.GetAvailableMeasurements(new Monitor
            {
                ID = monitorId, MonitorID = monitorProperties.TechId, Name = monitorProperties.TechName, ServerName = monitorProperties.Server,
                UserName = monitorProperties.Username, Password = monitorProperties.Password, MeasurementsXML = GetUnformattedXmlString(monitorProperties.MeasurementsTree)
            });
        }

        /// <summary>The measurements under the node that the "measurementId" property of &lt;monitorData&gt; names; null when the request names none.</summary>
        public static string GetPartialAvailableMeasurements(IMonitorProfileManager manager, int profileId, int monitorId, int runId, GeneralMonitorProperties monitorProperties)
        {
            var data = monitorProperties.MeasurementsTree.Descendants("monitorData").FirstOrDefault();
            var path = data == null ? null : GetNodePropertyValue(data, "measurementId");
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(monitorProperties.Server))
                return null;
            var root = Catalog(monitorProperties.TechId);
            var folder = root == null ? null : root.Descendants().FirstOrDefault(e => (string)e.Attribute("path") == path);
            if (folder == null)
                return string.Empty;
            var result = new XElement(root.Name, folder.Elements());
            if (GetNodePropertyValue(data, "recursive") != "1")
                foreach (var dynamic in result.Elements().Where(IsDynamic).ToList())
                    dynamic.RemoveNodes();
            return result.ToString();
        }

        /// <summary>What the monitor engine finds on the server for the monitor type: nothing without a server; dynamic folders come empty (read them with GetPartialAvailableMeasurements); a paged catalog gives its pages, or page n's measurements for page n &gt; 0.</summary>
        internal static string Measurements(string techId, string server, int page)
        {
            var root = string.IsNullOrEmpty(server) ? null : Catalog(techId);
            if (root == null)
                return string.Empty;
            if ((string)root.Attribute("paged") == "1")
            {
                if (page > 0)
                {
                    var content = root.Elements().ElementAtOrDefault(page - 1);
                    return content == null ? string.Empty : new XElement(root.Name, content.Elements()).ToString();
                }
                foreach (var pageElement in root.Elements())
                    pageElement.RemoveNodes();
            }
            foreach (var dynamic in root.Descendants().Where(IsDynamic).ToList())
                dynamic.RemoveNodes();
            return root.ToString();
        }

        private static XElement Catalog(string techId)
        {
            string xml;
            lock (StandInData.Sync)
                if (techId == null || !MonitorsData.Data.Measurements.TryGetValue(techId, out xml))
                    return null;
            return XElement.Parse(xml);
        }

        private static bool IsDynamic(XElement element)
        {
            return (string)element.Attribute("dynamicFolder") == "true";
        }
    }
}

namespace IXVEVO.PC.MonitorProfileManager.Monitors
{
    /// <summary>A monitor's settings kept in its measurements XML: the &lt;monitorData&gt; properties and, for monitors with one counter, that counter's properties.</summary>
    public partial class GeneralMonitorProperties
    {
        public string TechName { get; set; }
        public string TechId { get; set; }
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public XElement MeasurementsTree { get; set; }
        /// <summary>Set when a change made the measurements XML differ from what was loaded.</summary>
        public bool IsDirty { get; set; }

        private XElement MonitorData
        {
            get { return MeasurementsTree.Element("monitorData"); }
        }

        private XElement CounterNode
        {
            get { return MeasurementsTree.Element("counter"); }
        }

        public bool LoadMonitorData(bool isCreate)
        {
            if (MonitorData == null && isCreate)
                MeasurementsTree.AddFirst(new XElement("monitorData"));
            return MonitorData != null;
        }

        public bool LoadCounterNode(bool isCreate)
        {
            if (CounterNode == null && isCreate)
                MeasurementsTree.Add(new XElement("counter"));
            return CounterNode != null;
        }

        public string GetMonitorDataProperty(string propName)
        {
            return MonitorData == null ? null : MonitorHelper.GetNodePropertyValue(MonitorData, propName);
        }

        public string GetCounterProperty(string propName)
        {
            return CounterNode == null ? null : MonitorHelper.GetNodePropertyValue(CounterNode, propName);
        }

        public bool SetMonitorDataProperty(string propName, string propValue)
        {
            LoadMonitorData(true);
            return SetProperty(MonitorData, propName, propValue, null);
        }

        public bool RemoveMonitorDataProperty(string propName)
        {
            return SetProperty(MonitorData, propName, null, null);
        }

        public bool SetCounterNodeProperty(string propName, string propValue, string propId)
        {
            LoadCounterNode(true);
            return SetProperty(CounterNode, propName, propValue, propId);
        }

        public bool SetCounterNodeAttribute(string attributeName, string attributeValue)
        {
            LoadCounterNode(true);
            if ((string)CounterNode.Attribute(attributeName) == attributeValue)
                return false;
            CounterNode.SetAttributeValue(attributeName, attributeValue);
            IsDirty = true;
            return true;
        }

        /// <summary>Writes the properties into the measurements XML (each kind of monitor its own).</summary>
        public virtual void InitializeMeasurements()
        {
        }

        /// <summary>Sets &lt;prop name [id]&gt;&lt;value&gt;; a null value removes the property. True when something changed.</summary>
        private bool SetProperty(XElement node, string propName, string propValue, string propId)
        {
            if (node == null)
                return false;
            var prop = node.Elements("prop").FirstOrDefault(p => (string)p.Attribute("name") == propName);
            if (propValue == null)
            {
                if (prop == null)
                    return false;
                prop.Remove();
            }
            else if (prop == null)
                node.Add(new XElement("prop", new XAttribute("name", propName), propId == null ? null : new XAttribute("id", propId), new XElement("value", propValue)));
            else if ((string)prop.Element("value") != propValue)
                prop.SetElementValue("value", propValue);
            else
                return false;
            IsDirty = true;
            return true;
        }

        protected static string Flag(bool value)
        {
            return value ? "1" : "0";
        }
    }

    public partial class SiteScopeProperties : GeneralMonitorProperties
    {
        public string Port { get; set; }
        public bool IsUsingHttps { get; set; }
        public bool IsUsingAccount { get; set; }
        public string Account { get; set; }

        public override void InitializeMeasurements()
        {
            SetMonitorDataProperty("port", Port);
            SetMonitorDataProperty("useHttps", Flag(IsUsingHttps));
            SetMonitorDataProperty("account", IsUsingAccount ? Account : null);
        }
    }

    public partial class SNMPProperties : GeneralMonitorProperties
    {
        public bool IsConcatinateUnknown { get; set; }
        public bool IsShowStringItem { get; set; }

        public override void InitializeMeasurements()
        {
            SetMonitorDataProperty("concatinateUnknown", Flag(IsConcatinateUnknown));
            SetMonitorDataProperty("showStringItem", Flag(IsShowStringItem));
        }
    }

    public partial class ApacheProperties : GeneralMonitorProperties
    {
        public string Url { get; set; }
        public string Port { get; set; }

        public override void InitializeMeasurements()
        {
            SetMonitorDataProperty("URL", Url);
            SetMonitorDataProperty("port", Port);
        }
    }

    public partial class TuxedoProperties : GeneralMonitorProperties
    {
        public string Client { get; set; }

        public override void InitializeMeasurements()
        {
            SetMonitorDataProperty("client", Client);
        }
    }

    public partial class SapGuiProperties : GeneralMonitorProperties
    {
        public string ServerName { get; set; }
        public string Client { get; set; }

        public override void InitializeMeasurements()
        {
            SetMonitorDataProperty("serverName", ServerName);
            SetMonitorDataProperty("client", Client);
        }
    }

    public partial class CaApmProperties : GeneralMonitorProperties
    {
        public string AgentName { get; set; }
        public string Port { get; set; }
        public bool IsUsingHttps { get; set; }
        public string Token { get; set; }

        public override void InitializeMeasurements()
        {
            SetMonitorDataProperty("agentName", AgentName);
            SetMonitorDataProperty("port", Port);
            SetMonitorDataProperty("useHttps", Flag(IsUsingHttps));
            SetMonitorDataProperty("token", Token);
        }
    }

    /// <summary>An Oracle monitor signs in to the database with the monitor's own credentials: no properties of its own.</summary>
    public partial class OracleProperties : GeneralMonitorProperties
    {
    }

    /// <summary>A network delay monitor measures the path from the source (Server) to one destination: its single counter.</summary>
    public partial class NetworkDelayProperties : GeneralMonitorProperties
    {
        public string DestinationMachine { get; set; }
        public string Platform { get; set; }
        public int MonitoringPacketRetriesWaitSeconds { get; set; }
        public int NumberOfMonitoringPacketRetries { get; set; }
        public int Port { get; set; }
        public bool IsEnableDisplayNetworkNodesByDns { get; set; }
        public int MonitorFrequencyPacket { get; set; }
        public string Protocol { get; set; }

        public override void InitializeMeasurements()
        {
            SetCounterNodeAttribute("id", DestinationMachine);
            SetCounterNodeAttribute("name", DestinationMachine);
            SetCounterNodeAttribute("OnlinePresentationName", string.Format("{0} -> {1}", Server, DestinationMachine));
            SetCounterNodeProperty("destination", DestinationMachine, null);
            SetCounterNodeProperty("protocol", Protocol, null);
            SetCounterNodeProperty("port", Port.ToString(), null);
            SetCounterNodeProperty("options", Flag(IsEnableDisplayNetworkNodesByDns), null);
            SetCounterNodeProperty("timeBtwRequests", MonitorFrequencyPacket.ToString(), null);
            SetCounterNodeProperty("timeout", MonitoringPacketRetriesWaitSeconds.ToString(), null);
            SetCounterNodeProperty("retries", NumberOfMonitoringPacketRetries.ToString(), null);
        }
    }
}
