// Stand-in for the server's run-time settings library: a script's settings (cfg) and run logic (usp) as INI sections, the server's general settings and controller options as tabs of typed values; seeded from Seed/rts.json and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.RTS.Controls;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>A tab of settings: a script editor page (HtmlFile, Dyna) or a list of typed values.</summary>
    public partial class RtsTabRecord
    {
        public string Subject;
        public string Label;
        public string HtmlFile;
        public string Dyna;
        public List<RtsSettingRecord> Settings = new List<RtsSettingRecord>();
    }

    /// <summary>A typed value ("int", "bool" or "string"); an int must lie within Min..Max.</summary>
    public partial class RtsSettingRecord
    {
        public string Name;
        public string Label;
        public string Type = "string";
        public int Min;
        public int Max = int.MaxValue;
        public string Value;
        public string Default;
    }

    /// <summary>A script's own files and run-time data.</summary>
    public partial class ScriptRecord
    {
        public Dictionary<string, Dictionary<string, string>> Cfg;
        public Dictionary<string, Dictionary<string, string>> Usp;
        public Dictionary<string, object> Extra = new Dictionary<string, object>();
        public List<string> Transactions = new List<string>();
    }

    public partial class RtsSeed
    {
        public List<RtsTabRecord> ScriptTabs = new List<RtsTabRecord>();
        public Dictionary<string, Dictionary<string, string>> DefaultCfg = new Dictionary<string, Dictionary<string, string>>();
        public Dictionary<string, Dictionary<string, string>> DefaultUsp = new Dictionary<string, Dictionary<string, string>>();
        public string DefaultAed = "{\"AED\":{}}";
        public Dictionary<string, object> Lrp = new Dictionary<string, object>();
        public List<RtsTabRecord> GeneralSettings = new List<RtsTabRecord>();
        public List<RtsTabRecord> ControllerOptions = new List<RtsTabRecord>();
    }

    public static partial class RtsData
    {
        public static RtsSeed Data
        {
            get { return StandInData.Get<RtsSeed>("rts"); }
        }

        /// <summary>The script of the script store (Seed/scripts.json), or an empty one.</summary>
        public static ScriptRecord Script(int scriptId)
        {
            lock (StandInData.Sync)
                return ScriptData.Find(scriptId) ?? new ScriptRecord();
        }

        public static Dictionary<string, Dictionary<string, string>> Copy(Dictionary<string, Dictionary<string, string>> sections)
        {
            return (sections ?? new Dictionary<string, Dictionary<string, string>>()).ToDictionary(s => s.Key, s => new Dictionary<string, string>(s.Value));
        }

        /// <summary>INI text: "[section]" lines, each followed by its "key=value" lines.</summary>
        public static string ToIni(Dictionary<string, Dictionary<string, string>> sections)
        {
            var text = new StringBuilder();
            foreach (var section in sections)
            {
                text.AppendFormat("[{0}]\r\n", section.Key);
                foreach (var value in section.Value)
                    text.AppendFormat("{0}={1}\r\n", value.Key, value.Value);
            }
            return text.ToString();
        }

        public static Dictionary<string, Dictionary<string, string>> FromIni(string text)
        {
            var sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> current = null;
            foreach (var raw in (text ?? string.Empty).Split('\n'))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    sections[line.Substring(1, line.Length - 2)] = current = new Dictionary<string, string>();
                else if (current != null && line.Contains("="))
                    current[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return sections;
        }
    }
}

namespace IXVEVO.PC.RTS.Controls
{
    /// <summary>A tab of the settings tree.</summary>
    public partial class BaseRTSControl
    {
        internal BaseRTSControl(RtsTabRecord tab)
        {
            Tab = tab;
        }

        internal RtsTabRecord Tab { get; private set; }

        public string SubjectName
        {
            get { return Tab.Subject; }
        }

        public string Label
        {
            get { return Tab.Label; }
        }

        public string HtmlFile
        {
            get { return Tab.HtmlFile ?? string.Empty; }
        }

        public string Dyna
        {
            get { return Tab.Dyna ?? string.Empty; }
        }
    }
}

namespace IXVEVO.PC.RTS.BL
{
    /// <summary>The run-time settings of a script as a group uses them: settings (cfg) and run logic (usp).</summary>
    [Serializable]
    public partial class RunTimeSettings
    {
        private readonly int _scriptId;
        private Dictionary<string, Dictionary<string, string>> _cfg;
        private Dictionary<string, Dictionary<string, string>> _usp;
        private bool _readOnly;

        /// <summary>The script's own settings.</summary>
        public RunTimeSettings(string externalSessionId, int scriptId)
            : this(externalSessionId, scriptId, null, null)
        {
        }

        /// <summary>The group's stored settings; a part the group has not stored comes from the script.</summary>
        public RunTimeSettings(string externalSessionId, int scriptId, string rts, string runLogic)
        {
            _scriptId = scriptId;
            var script = RtsData.Script(scriptId);
            lock (StandInData.Sync)
            {
                _cfg = string.IsNullOrEmpty(rts) ? RtsData.Copy(script.Cfg ?? RtsData.Data.DefaultCfg) : RtsData.FromIni(rts);
                _usp = string.IsNullOrEmpty(runLogic) ? RtsData.Copy(script.Usp ?? RtsData.Data.DefaultUsp) : RtsData.FromIni(runLogic);
            }
        }

        public IDictionary<string, BaseRTSControl> RootStructure
        {
            get
            {
                lock (StandInData.Sync)
                    return RtsData.Data.ScriptTabs.ToDictionary(t => t.Label, t => new BaseRTSControl(t));
            }
        }

        public string RTSData
        {
            get { return RtsData.ToIni(_cfg); }
        }

        public string RunLogicData
        {
            get { return RtsData.ToIni(_usp); }
        }

        public string GetRunTimeSettingsData()
        {
            return RTSData;
        }

        public string GetSavedRunLogicData()
        {
            return RunLogicData;
        }

        /// <summary>The settings are read only from now on: posted changes are not applied.</summary>
        public void DisableTree()
        {
            _readOnly = true;
        }

        public void SetRunTimeSettingsData(string json)
        {
            SetRunTimeSettingsData(JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(json));
        }

        public void SetRunTimeSettingsData(Dictionary<string, Dictionary<string, string>> cfg)
        {
            if (!_readOnly)
                Merge(_cfg, cfg);
        }

        public void SetRunLogicData(string json)
        {
            SetRunLogicData(JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(json));
        }

        public void SetRunLogicData(Dictionary<string, Dictionary<string, string>> usp)
        {
            if (!_readOnly)
                Merge(_usp, usp);
        }

        /// <summary>Settings and run logic for the editor: {"cfg":{section:{key:value}},"usp":{...}}.</summary>
        public string GetJSON()
        {
            return JsonConvert.SerializeObject(new { cfg = _cfg, usp = _usp });
        }

        public string GetCfgJson()
        {
            return JsonConvert.SerializeObject(_cfg);
        }

        public string GetUspJson()
        {
            return JsonConvert.SerializeObject(_usp);
        }

        public string GetUsrJson()
        {
            return Extra("usr");
        }

        public string GetDfeJson()
        {
            return Extra("dfe");
        }

        public string GetWebServicesJson()
        {
            return Extra("webServices");
        }

        public string GetMobileSettingsJson()
        {
            return Extra("nativeMobile");
        }

        /// <summary>The server's default AED settings.</summary>
        public string GetAedJson()
        {
            lock (StandInData.Sync)
                return RtsData.Data.DefaultAed;
        }

        public string GetAedDefaultsJson()
        {
            return GetAedJson();
        }

        public void SetAedAsDefault(string aedJson)
        {
            ConvertJsonToXml(aedJson);
            lock (StandInData.Sync)
                RtsData.Data.DefaultAed = aedJson;
        }

        public string ConvertXmlToJson(XmlDocument document)
        {
            return JsonConvert.SerializeXmlNode(document);
        }

        public XmlDocument ConvertJsonToXml(string json)
        {
            return JsonConvert.DeserializeXmlNode(json);
        }

        /// <summary>A protocol file (.lrp) of the server as JSON, or null when there is none of that name.</summary>
        public string GetLrpJson(string lrpFileName)
        {
            object lrp;
            lock (StandInData.Sync)
                return RtsData.Data.Lrp.TryGetValue(lrpFileName, out lrp) ? JsonConvert.SerializeObject(lrp) : null;
        }

        private string Extra(string name)
        {
            object value;
            var script = RtsData.Script(_scriptId);
            lock (StandInData.Sync)
                return JsonConvert.SerializeObject(script.Extra.TryGetValue(name, out value) ? value : new object());
        }

        private static void Merge(Dictionary<string, Dictionary<string, string>> target, Dictionary<string, Dictionary<string, string>> changes)
        {
            foreach (var section in changes ?? new Dictionary<string, Dictionary<string, string>>())
            {
                Dictionary<string, string> values;
                if (!target.TryGetValue(section.Key, out values))
                    target[section.Key] = values = new Dictionary<string, string>();
                foreach (var value in section.Value ?? new Dictionary<string, string>())
                    values[value.Key] = value.Value ?? string.Empty;
            }
        }
    }

    public static partial class EncryptionHelper
    {
        private const string Prefix = "enc:";

        /// <summary>Encodes every value whose key names a password, unless it is encoded already.</summary>
        public static void EncryptRtsPasswards(Dictionary<string, Dictionary<string, string>> cfg)
        {
            foreach (var section in cfg.Values)
                foreach (var key in section.Keys.Where(k => k.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0).ToList())
                    if (!string.IsNullOrEmpty(section[key]) && !section[key].StartsWith(Prefix))
                        section[key] = Prefix + Convert.ToBase64String(Encoding.UTF8.GetBytes(section[key]));
        }
    }

    /// <summary>The typed values of a settings tree, as one user edits them.</summary>
    public partial class StructureManagerItem
    {
        internal StructureManagerItem(List<RtsTabRecord> tabs)
        {
            Tabs = tabs;
            lock (StandInData.Sync)
                Values = tabs.SelectMany(t => t.Settings).ToDictionary(s => s.Name, s => s.Value ?? s.Default);
        }

        internal List<RtsTabRecord> Tabs { get; private set; }
        internal Dictionary<string, string> Values { get; private set; }
    }

    /// <summary>Shared logic of the server's general settings and the controller options: a copy to edit, checked and stored by SaveData.</summary>
    public abstract partial class RTSSettingsBase
    {
        protected RTSSettingsBase(List<RtsTabRecord> tabs)
        {
            StructureManagerItem = new StructureManagerItem(tabs);
        }

        public StructureManagerItem StructureManagerItem { get; private set; }

        public IDictionary<string, BaseRTSControl> RootStructure
        {
            get { return StructureManagerItem.Tabs.ToDictionary(t => t.Label, t => new BaseRTSControl(t)); }
        }

        /// <summary>One message for each value that is not of its type or lies outside its range.</summary>
        public IList<string> CheckDataValidity()
        {
            var errors = new List<string>();
            foreach (var setting in StructureManagerItem.Tabs.SelectMany(t => t.Settings))
            {
                var value = StructureManagerItem.Values[setting.Name];
                int number;
                bool flag;
                if (setting.Type == "int" && (!int.TryParse(value, out number) || number < setting.Min || number > setting.Max))
                    errors.Add(string.Format("{0} must be a whole number from {1} to {2}.", setting.Label, setting.Min, setting.Max));
                else if (setting.Type == "bool" && !bool.TryParse(value, out flag))
                    errors.Add(string.Format("{0} must be true or false.", setting.Label));
            }
            return errors;
        }

        public void SaveData()
        {
            lock (StandInData.Sync)
                foreach (var setting in StructureManagerItem.Tabs.SelectMany(t => t.Settings))
                    setting.Value = StructureManagerItem.Values[setting.Name];
        }

        public void LoadDefaults()
        {
            foreach (var setting in StructureManagerItem.Tabs.SelectMany(t => t.Settings))
                StructureManagerItem.Values[setting.Name] = setting.Default;
        }
    }

    /// <summary>The server-wide general settings.</summary>
    public partial class RTSGeneralSettings : RTSSettingsBase
    {
        public RTSGeneralSettings(string externalSessionId)
            : base(RtsData.Data.GeneralSettings)
        {
        }
    }

    /// <summary>The options that the server gives the controllers of its runs.</summary>
    public partial class ControlerOptions : RTSSettingsBase
    {
        public ControlerOptions(string externalSessionId)
            : base(RtsData.Data.ControllerOptions)
        {
        }
    }
}

namespace IXVEVO.PC.RTS.Presentation
{
    /// <summary>Builds the form of a settings tab: a text box for each value (a check box for true/false) that writes what is posted back into the values.</summary>
    public partial class ViewManager
    {
        private readonly RTS.BL.StructureManagerItem _item;

        public ViewManager(RTS.BL.StructureManagerItem item)
        {
            _item = item;
        }

        public Control ShowUI(BaseRTSControl tab)
        {
            var table = new Table();
            foreach (var setting in tab.Tab.Settings)
            {
                var row = new TableRow();
                var name = setting.Name;
                WebControl input;
                if (setting.Type == "bool")
                {
                    var box = new CheckBox { ID = name, Checked = _item.Values[name] == bool.TrueString };
                    box.CheckedChanged += (s, e) => _item.Values[name] = ((CheckBox)s).Checked.ToString();
                    input = box;
                }
                else
                {
                    var box = new TextBox { ID = name, Text = _item.Values[name] };
                    box.TextChanged += (s, e) => _item.Values[name] = ((TextBox)s).Text;
                    input = box;
                }
                row.Cells.Add(new TableCell { Text = System.Web.HttpUtility.HtmlEncode(setting.Label) });
                var cell = new TableCell();
                cell.Controls.Add(input);
                row.Cells.Add(cell);
                table.Rows.Add(row);
            }
            return table;
        }
    }
}

namespace IXVEVO.LR.RTSWebUtility
{
    public static partial class DynaXmlParser
    {
        /// <summary>
        /// The editor templates of a dyna file by file name, each as {"content": text}: the file itself and
        /// the files its &lt;include file="..."/&gt; elements name (in the same folder).
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetDynaXmlContent(string path)
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            var text = File.ReadAllText(path);
            result[Path.GetFileName(path)] = new Dictionary<string, string> { { "content", text } };
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(text);
            foreach (XmlElement include in document.GetElementsByTagName("include"))
            {
                var file = Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(include.GetAttribute("file")));
                if (File.Exists(file))
                    result[Path.GetFileName(file)] = new Dictionary<string, string> { { "content", File.ReadAllText(file) } };
            }
            return result;
        }
    }

    public static partial class JsonFormatter
    {
        public static string FormatData(Dictionary<string, Dictionary<string, string>> data)
        {
            return JsonConvert.SerializeObject(data);
        }
    }
}
