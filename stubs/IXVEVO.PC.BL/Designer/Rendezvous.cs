// Stand-in for the server's rendezvous handling: the rendezvous points are read from the groups' script files (lr_rendezvous calls), their policies kept as the test's XML; during a run nothing waits at a point, so a release has nothing to let go.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using Group = IXVEVO.PC.LTOM.Model.Group;

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>A rendezvous point of the test: where it is, whether it is on and its policy.</summary>
    [Serializable]
    public partial class RendezvousPoint
    {
        public RendezvousPoint()
        {
            IsEnable = true;
            PolicyVusersValue = 100;
            Timeout = 30;
            ScriptNames = new List<string>();
        }

        public string Name { get; set; }
        public bool IsEnable { get; set; }
        public List<string> ScriptNames { get; set; }
        /// <summary>0: % of all Vusers, 1: % of running Vusers, 2: number of Vusers.</summary>
        public int PolicyType { get; set; }
        public int PolicyVusersValue { get; set; }
        /// <summary>Seconds to wait for the Vusers.</summary>
        public int Timeout { get; set; }
    }

    /// <summary>The rendezvous points of a design (or of a running test) and their policies.</summary>
    [Serializable]
    public partial class RendezvousHelper
    {
        private static readonly Regex Call = new Regex("lr_rendezvous\\s*\\(\\s*\"([^\"]+)\"");
        private readonly List<RendezvousPoint> _points = new List<RendezvousPoint>();
        private readonly List<int> _missingScripts = new List<int>();

        public RendezvousHelper(DesignLoadTest design, string externalSessionId)
            : this(design.GroupsData.Groups, design.LT.RendezPolicyXML)
        {
        }

        public RendezvousHelper(IList<Group> groups, string externalSessionId, int runId)
            : this(groups, null)
        {
            RunId = runId;
        }

        private RendezvousHelper(IEnumerable<Group> groups, string policyXml)
        {
            lock (StandInData.Sync)
                foreach (var script in groups.Where(g => g.Script != null).Select(g => g.Script).GroupBy(s => s.ID).Select(s => s.First()))
                {
                    var record = ScriptData.Find(script.ID);
                    if (record == null || record.Files == null || record.Files.Count == 0)
                    {
                        _missingScripts.Add(script.ID);
                        continue;
                    }
                    foreach (var name in record.Files.Where(f => f.Key.EndsWith(".c")).SelectMany(f => Call.Matches(f.Value).Cast<Match>()).Select(m => m.Groups[1].Value).Distinct())
                    {
                        var point = _points.FirstOrDefault(p => p.Name == name);
                        if (point == null)
                            _points.Add(point = new RendezvousPoint { Name = name });
                        point.ScriptNames.Add(script.Name);
                    }
                }
            if (!string.IsNullOrEmpty(policyXml))
                foreach (var policy in XElement.Parse(policyXml).Elements("Rendezvous"))
                {
                    var point = _points.FirstOrDefault(p => p.Name == (string)policy.Attribute("Name"));
                    if (point == null)
                        continue;
                    point.IsEnable = (bool)policy.Attribute("Enabled");
                    point.PolicyType = (int)policy.Attribute("PolicyType");
                    point.PolicyVusersValue = (int)policy.Attribute("PolicyValue");
                    point.Timeout = (int)policy.Attribute("Timeout");
                }
        }

        /// <summary>The run of a running test's helper (0 at design time).</summary>
        public int RunId { get; private set; }

        /// <summary>The points; a script without content can't be read, so then there are none to show.</summary>
        public IList<RendezvousPoint> RendezvousGroup
        {
            get
            {
                if (_missingScripts.Count > 0)
                    throw new ScriptMissingContentException("Scripts of the test have no content.", _missingScripts.ToList());
                return _points;
            }
        }

        public RendezvousPoint GetRendezvous(string name)
        {
            return _points.FirstOrDefault(p => p.Name == name);
        }

        public void SetRendezvousState(IEnumerable<string> names, bool enable)
        {
            foreach (var point in _points.Where(p => names.Contains(p.Name)))
                point.IsEnable = enable;
        }

        /// <summary>Lets the Vusers waiting at the points go on; the stand-in runs no Vuser, so none waits.</summary>
        public void ReleaseRendezvous(IEnumerable<string> names)
        {
        }

        public string GetRendezvousPolicyXML()
        {
            return new XElement("RendezvousPolicies", _points.Select(p => new XElement("Rendezvous",
                new XAttribute("Name", p.Name), new XAttribute("Enabled", p.IsEnable), new XAttribute("PolicyType", p.PolicyType),
                new XAttribute("PolicyValue", p.PolicyVusersValue), new XAttribute("Timeout", p.Timeout)))).ToString(SaveOptions.DisableFormatting);
        }
    }
}
