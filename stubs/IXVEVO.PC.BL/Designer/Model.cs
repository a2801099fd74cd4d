// Stand-in for the server's load-test model as the designer edits it: the test's settings, groups and their hosts, monitors, topology and validity, built from Seed/loadtests.json and the test plan.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Model.ViewModel.Common;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class GroupRecord
    {
        /// <summary>The group's load generators by name (automatch LGn or lab hosts).</summary>
        public List<string> Hosts = new List<string>();
        public string CommandLine;
    }

    public partial class LoadTestRecord
    {
        /// <summary>The lab host that controls the test; none: the lab picks one.</summary>
        public string Controller;
        /// <summary>The automatch load generators the test has (LG1..LGn).</summary>
        public int VirtualHosts;
        public int TopologyId;
        public string TopologyName;
        /// <summary>The names of the test's virtual locations.</summary>
        public List<string> VirtualLocations = new List<string>();
    }
}

namespace IXVEVO.PC.LTOM.Model.Enums
{
    public enum LRScenarioTypes
    {
        None,
        GoalOriented
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class Script
    {
        /// <summary>The script's protocol ("JMETER" for load plans).</summary>
        public string ProtocolType { get; set; }
    }

    public partial class Group
    {
        public int ID { get; set; }
        /// <summary>The Vusers of the group (by-number mode).</summary>
        public int Vusers { get; set; }
        /// <summary>The group's share of the Vusers (by-percentage mode).</summary>
        public int VusersPercentage { get; set; }
        public string VirtualLocationName { get; set; }
        /// <summary>The run logic of the script's actions, as the settings editor sent it.</summary>
        public string ActionsRunLogic { get; set; }

        /// <summary>A group with active Vusers is running.</summary>
        public bool IsRunning
        {
            get { return VuserAtActiveStateCount > 0; }
        }
    }

    public partial class GroupDataManagerBase
    {
        private const string VIRTUAL_HOST_PREFIX = "LG";

        /// <summary>The signed-in user may edit the groups' scripts.</summary>
        public bool IsLoggedUserCanEditScript { get; set; }

        /// <summary>Where the WAN emulation editor is, under the site.</summary>
        public string WANEmulationRelativePath
        {
            get { return "/ManageLoadTest/WANEmulationSettings.aspx"; }
        }

        public Group getGroupDataByIndex(int index)
        {
            return index >= 0 && index < Groups.Count ? Groups[index] : null;
        }

        public HostBase getHostDataByIndex(int groupIndex, string hostName)
        {
            var group = getGroupDataByIndex(groupIndex);
            return group == null ? null : group.Hosts.FirstOrDefault(h => h.Name == hostName);
        }

        public HostBase getHostDataByName(string hostName)
        {
            return Groups.SelectMany(g => g.Hosts).FirstOrDefault(h => h.Name == hostName);
        }

        public string GetVirtualHostPrefix()
        {
            return VIRTUAL_HOST_PREFIX;
        }

        public void AddHostToGroup(Group group, HostBase host)
        {
            if (group != null && host != null && !group.Hosts.Contains(host))
                group.Hosts.Add(host);
        }

        public void RemoveHostFromGroup(Group group, HostBase host)
        {
            if (group != null)
                group.Hosts.Remove(host);
        }

        public void RemoveHostsFromGroup(Group group)
        {
            if (group != null)
                group.Hosts.Clear();
        }

        public int GetTotalVusersInGroups()
        {
            return Groups.Sum(g => g.Vusers);
        }

        /// <summary>The groups' changes are made on the groups themselves; nothing is left to send.</summary>
        public void SaveGroupsData()
        {
        }
    }

    public partial class MonitorProfile
    {
        public string ProfileDescription { get; set; }
        /// <summary>False once the profile is deleted from the resources.</summary>
        public bool Exists { get; set; }
    }

    /// <summary>A monitor over firewall attached to a test.</summary>
    public partial class MonitorOverFirewall
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Exists { get; set; }
    }

    public partial class AutomaticTrendingSettings
    {
        public bool Enabled { get; set; }
        public int ReportId { get; set; }
    }

    public partial class LoadTest
    {
        /// <summary>The user who has the test checked out, or null.</summary>
        public string VcUserName { get; set; }

        private List<MonitorProfile> _monitorProfiles = new List<MonitorProfile>();
        private List<MonitorOverFirewall> _monitorsOverFirewall = new List<MonitorOverFirewall>();
        private AutomaticTrendingSettings _automaticTrendingSettings = new AutomaticTrendingSettings();

        /// <summary>The test is on the server (the designer's tests always are).</summary>
        public bool IsLTExists { get; set; }
        public HostDistributionModes HostDistributionMode { get; set; }
        /// <summary>The analysis template's resource; 0 for the default template.</summary>
        public int AnalysisTemplateResourceId { get; set; }

        public bool UsingAnalysisTemplateResource
        {
            get { return AnalysisTemplateResourceId != 0; }
        }

        /// <summary>The rendezvous policies as XML (RendezvousHelper.GetRendezvousPolicyXML).</summary>
        public string RendezPolicyXML { get; set; }
        public int DockerImageId { get; set; }
        public int? DynamicCpuLimit { get; set; }
        public int? DynamicMemoryLimit { get; set; }
        public bool IsPercentageMode { get; set; }
        public int? MaxConcurrentVusers { get; set; }
        public bool StopLTWhenSchedulerEnds { get; set; }
        public bool DisableDefaultMonitors { get; set; }
        public bool UseIPSpoofing { get; set; }
        public bool PauseSchedulerBeforeStart { get; set; }
        public bool CollateVuserLogs { get; set; }
        public LRScenarioTypes ScenarioType { get; set; }

        public AutomaticTrendingSettings AutomaticTrendingSettings
        {
            get { return _automaticTrendingSettings; }
        }

        public List<MonitorProfile> MonitorProfiles
        {
            get { return _monitorProfiles; }
        }

        public List<MonitorOverFirewall> MonitorsOverFirewall
        {
            get { return _monitorsOverFirewall; }
        }

        /// <summary>The lab hosts the test names: the controller and its groups' lab load generators.</summary>
        public IList<ActualHost> GetActualHosts()
        {
            return new[] { Controller }.Concat((Groups ?? new List<Group>()).SelectMany(g => g.Hosts)).OfType<ActualHost>().Distinct().ToList();
        }

        /// <summary>What is wrong with the test as a whole; the groups' own issues are on the groups.</summary>
        public List<Invalidity> LoadTestInvalidity
        {
            get
            {
                var issues = new List<Invalidity>();
                var groups = Groups ?? new List<Group>();
                if (groups.Count == 0)
                    issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "The test has no Vuser groups." });
                else if (!IsPercentageMode && groups.Sum(g => g.Vusers) == 0)
                    issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "The test has no Vusers." });
                if (Controller == null)
                    issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "The test has no controller." });
                foreach (var group in groups)
                    group.GroupInvalidity = Validate(group);
                return issues;
            }
        }

        private List<Invalidity> Validate(Group group)
        {
            var issues = new List<Invalidity>();
            if (group.Script == null || group.Script.ID == 0)
                issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = string.Format("Group {0} has no script.", group.Name) });
            if (!IsPercentageMode && group.Vusers == 0)
                issues.Add(new Invalidity { Level = InvalidityLevel.Warning, Reason = string.Format("Group {0} has no Vusers.", group.Name) });
            if (HostDistributionMode == HostDistributionModes.GroupAssignment && group.Hosts.Count == 0)
                issues.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = string.Format("Group {0} has no load generator.", group.Name) });
            return issues;
        }
    }
}

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>The topology a test is associated with.</summary>
    public partial class TestTopology
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>False when the topology was deleted from the resources.</summary>
        public bool Exists { get; set; }

        public void ClearTopology()
        {
            ID = 0;
            Name = null;
            Exists = false;
        }
    }

    /// <summary>The monitor profiles and monitors over firewall attached to a test.</summary>
    public partial class TestProfiles
    {
        private readonly LTOM.Model.LoadTest _lt;

        internal TestProfiles(LTOM.Model.LoadTest lt)
        {
            _lt = lt;
        }

        /// <summary>Attaches a monitor profile of the resources (once).</summary>
        public void AddProfile(int profileId)
        {
            if (_lt.MonitorProfiles.Any(p => p.ID == profileId))
                return;
            lock (StandInData.Sync)
            {
                var record = MonitorsData.Find(profileId);
                _lt.MonitorProfiles.Add(new LTOM.Model.MonitorProfile { ID = record.ID, Name = record.Name, Exists = true, VcStatus = record.VcStatus });
            }
        }

        public void RemoveProfile(int profileId)
        {
            _lt.MonitorProfiles.RemoveAll(p => p.ID == profileId);
        }

        /// <summary>Attaches a monitor over firewall of the resources (once).</summary>
        public void AddMonitorOfw(int monitorId)
        {
            if (_lt.MonitorsOverFirewall.Any(m => m.ID == monitorId))
                return;
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Resources.FirstOrDefault(r => r.Id == monitorId && r.Type == "Monitor Over Firewall");
                if (record == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Monitor over firewall {0} was not found.", monitorId));
                _lt.MonitorsOverFirewall.Add(new MonitorOverFirewall { ID = record.Id, Name = record.Name, Description = record.Description, Exists = true });
            }
        }

        public void RemoveMonitorOfw(int monitorId)
        {
            _lt.MonitorsOverFirewall.RemoveAll(m => m.ID == monitorId);
        }
    }

    public partial class DesignLoadTest
    {
        /// <summary>The designer's tab the user is on ("general", "workload", ...).</summary>
        public string ActiveTab { get; set; }
        public DesignLoadTestManager.Result OperationResult { get; set; }
        public HostManager HostManager { get; private set; }
        public LocationManager LocationManager { get; private set; }
        public LoadTestDiagnostics Diagnostics { get; private set; }
        public TestTopology Topology { get; private set; }
        public TestProfiles Profiles { get; private set; }

        public bool IsGoalOrientedScenario
        {
            get { return LT.ScenarioType == LRScenarioTypes.GoalOriented; }
        }

        public ICollection<DockerHost> GetDockerHosts()
        {
            return HostManager.DockerHosts;
        }

        partial void OnCreated(LoadTestRecord record)
        {
            ActiveTab = "workload";
            OperationResult = new DesignLoadTestManager.Result { IsSuccess = true, IsValid = true };
            LT.IsLTExists = true;
            LT.Groups = GroupsData.Groups;
            HostManager = new HostManager();
            HostManager.AddVirtualHosts(record.VirtualHosts);
            LocationManager = new LocationManager(this);
            foreach (var name in record.VirtualLocations)
                LocationManager.AddNewVirtualLocation(new VirtualLocation(LocationManager.GetNextLocationId(), name, "", "<Location Name=\"" + name + "\"/>"));
            LocationManager.StoreNetworkVirtualizationData();
            Diagnostics = new LoadTestDiagnostics(record.Groups.Select(g => g.Name));
            Topology = new TestTopology { ID = record.TopologyId, Name = record.TopologyName, Exists = record.TopologyId != 0 };
            Profiles = new TestProfiles(LT);
            LT.Controller = (record.Controller == null ? null : HostManager.GetHost(record.Controller)) ?? HostManager.DefaultVirtualController;
            for (var i = 0; i < record.Groups.Count; i++)
            {
                var group = GroupsData.Groups[i];
                group.ID = i + 1;
                group.Vusers = record.Groups[i].Vusers;
                group.CommandLine = record.Groups[i].CommandLine;
                var script = TestPlanData.Entries.FirstOrDefault(e => e.Id == group.Script.ID);
                object protocol = null;
                if (script != null && script.Properties != null)
                    script.Properties.TryGetValue("ProtocolType", out protocol);
                group.Script.ProtocolType = script != null && script.Type == "JMETER-TEST" ? "JMETER" : protocol as string;
                foreach (var host in record.Groups[i].Hosts)
                    GroupsData.AddHostToGroup(group, HostManager.GetHost(host));
            }
            if (GroupsData.Groups.Any(g => g.Hosts.Count > 0))
                LT.HostDistributionMode = HostDistributionModes.GroupAssignment;
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == record.Id);
                object profiles = null, user = null;
                if (entry != null && entry.Properties != null)
                {
                    entry.Properties.TryGetValue("MonitorProfiles", out profiles);
                    entry.Properties.TryGetValue("VcUserName", out user);
                }
                LT.VcUserName = user as string;
                if (LT.VcStatus == null && LT.VcUserName != null && ProjectInfo.Current() != null && ProjectInfo.Current().VersioningEnabled)
                    LT.VcStatus = "Checked_Out";
                foreach (var id in (profiles as string ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    if (MonitorsData.Data.Profiles.Any(p => p.ID.ToString() == id))
                        Profiles.AddProfile(int.Parse(id));
                // a test whose groups name no Vusers shares those its lab demands among them
                if (GroupsData.GetTotalVusersInGroups() == 0 && DialogsData.Data.LoadTests.Any(l => l.Id == record.Id))
                    GroupsData.updateNumberOfVusersInGroups(DialogsData.LoadTest(record.Id).Vusers);
            }
            UpdateDemand();
        }
    }

    public partial class RunTimeLoadTest
    {
        public GroupDataManagerBase GroupsRunTimeData
        {
            get { return _groups; }
        }
    }
}
