// Stand-in for the server's run-time settings store and its reason and run-context services used by the run dialogs.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public partial class ReasonMessage
    {
        public string Text { get; set; }
    }

    /// <summary>One reason the server gives for refusing a timeslot.</summary>
    public partial class SummaryReason
    {
        public string Type { get; set; }
        public ReasonMessage MainMessage { get; set; }
    }

    public static partial class ReasonMessageExtensions
    {
        public static string GetMessageFromSummaryReason(this ReasonMessage message, SummaryReason reason)
        {
            return message == null ? reason.Type : message.Text;
        }
    }

    /// <summary>Reads the reason XML: &lt;Reasons&gt;&lt;Reason Type="Resource|License|..." Message="..."/&gt;&lt;/Reasons&gt;.</summary>
    public partial class ReasonDataManager
    {
        private readonly List<SummaryReason> _reasons = new List<SummaryReason>();

        public void LoadReasonsFromXML(string xml)
        {
            _reasons.Clear();
            if (string.IsNullOrEmpty(xml))
                return;
            foreach (var element in XDocument.Parse(xml).Root.Elements("Reason"))
                _reasons.Add(new SummaryReason { Type = (string)element.Attribute("Type"), MainMessage = new ReasonMessage { Text = (string)element.Attribute("Message") } });
        }

        public ICollection<SummaryReason> GetAllResourceAndLicenseSummaryReasons()
        {
            return _reasons.Where(r => r.Type == "Resource" || r.Type == "License").ToList();
        }
    }
}

namespace IXVEVO.PC.RTS.BL
{
    /// <summary>The project's run-time options for controllers, by section and key, kept in memory.</summary>
    public partial class ControlerOptions
    {
        private static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> _saved = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        private Dictionary<string, Dictionary<string, string>> _data;

        private static string Project
        {
            get { return Security.SSO.AppContext.Current == null ? "" : Security.SSO.AppContext.Current.Project; }
        }

        /// <summary>The project's options by section ("General" holds "General:PostRunAction"), as last saved.</summary>
        public Dictionary<string, Dictionary<string, string>> Data
        {
            get
            {
                if (_data == null)
                {
                    Dictionary<string, Dictionary<string, string>> saved;
                    lock (StandInData.Sync)
                        _data = _saved.TryGetValue(Project, out saved) ? saved.ToDictionary(s => s.Key, s => new Dictionary<string, string>(s.Value)) : new Dictionary<string, Dictionary<string, string>>();
                }
                return _data;
            }
        }

        /// <summary>Stores the typed options (RTSSettingsBase) and the sections.</summary>
        public new void SaveData()
        {
            base.SaveData();
            lock (StandInData.Sync)
                _saved[Project] = Data.ToDictionary(s => s.Key, s => new Dictionary<string, string>(s.Value));
        }
    }
}

namespace IXVEVO.PC.LT.Model
{
    /// <summary>The post-run action that the project enforces ("No Enforcement", "Do Nothing", "Collate Only", ...).</summary>
    public enum PostRunActionEnforce
    {
        NoEnforcement,
        DoNothing,
        CollateOnly,
        CollateAndAnalyze,
        CollateAndAnlyzeAndCompare
    }
}

namespace IXVEVO.PC.LT.Model.Execution
{
    public partial class RunContext
    {
        public int QcRunId { get; set; }
    }
}

namespace IXVEVO.PC.LTEM
{
    /// <summary>The contexts of the runs the server knows, by run id.</summary>
    public partial class RunCacheManager
    {
        public static readonly RunCacheManager Instance = new RunCacheManager();

        /// <summary>The run's context, or null when there is no such run.</summary>
        public LT.Model.Execution.RunContext GetRunContext(int pcRunId)
        {
            var run = RunData.Find(pcRunId);
            return run == null ? null : new LT.Model.Execution.RunContext { QcRunId = run.Id };
        }
    }
}
