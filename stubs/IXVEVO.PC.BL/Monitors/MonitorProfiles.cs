// Stand-in for the server's monitor profile manager, its versioning and locks: profiles kept in memory, seeded from Seed/monitors.json; no monitor engine is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Security.SSO;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class MonitorProfileVersion
    {
        public int Number { get; set; }
        public List<Monitor> Monitors { get; set; }
    }

    public partial class MonitorProfileRecord : MonitorProfile
    {
        public int ParentId { get; set; }
        /// <summary>The user who holds the profile's edit lock, if any.</summary>
        public string LockedBy { get; set; }
        /// <summary>The checked-in versions of a versioned profile, oldest first.</summary>
        public List<MonitorProfileVersion> Versions { get; set; }
    }

    public partial class MonitorTypeRecord
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
    }

    public partial class MonitorGroupRecord
    {
        public string Name { get; set; }
        public List<MonitorTypeRecord> Monitors { get; set; }
    }

    public partial class MonitorsSeed
    {
        public List<TreeEntry> Folders = new List<TreeEntry>();
        public List<MonitorProfileRecord> Profiles = new List<MonitorProfileRecord>();
        /// <summary>The monitor types the monitor engine offers, by group.</summary>
        public List<MonitorGroupRecord> AvailableMonitors = new List<MonitorGroupRecord>();
        /// <summary>The measurements a monitor of each type finds on a server: type id to measurements XML.</summary>
        public Dictionary<string, string> Measurements = new Dictionary<string, string>();
        public List<string> Hosts = new List<string>();
    }

    public static partial class MonitorsData
    {
        public static MonitorsSeed Data
        {
            get { return StandInData.Get<MonitorsSeed>("monitors"); }
        }

        public static MonitorProfileRecord Find(int profileId)
        {
            var profile = Data.Profiles.FirstOrDefault(p => p.ID == profileId);
            if (profile == null)
                throw new RemoteExceptions.EntityNotFoundException(string.Format("Monitor profile {0} was not found.", profileId));
            return profile;
        }

        public static T Copy<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class Monitor
    {
        public int ID { get; set; }
        /// <summary>The id of the monitor's type (technology).</summary>
        public string MonitorID { get; set; }
        public string Name { get; set; }
        public string ServerName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Platform { get; set; }
        public string MeasurementsXML { get; set; }

        public Monitor Clone()
        {
            return (Monitor)MemberwiseClone();
        }
    }

    public partial class MonitorProfile
    {
        public MonitorProfile()
        {
            Monitors = new List<Monitor>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public int VerStamp { get; set; }
        public IList<Monitor> Monitors { get; set; }
        /// <summary>Null for a profile under no version control, else "Checked_In" or "Checked_Out".</summary>
        public string VcStatus { get; set; }
        public string VcCheckedOutBy { get; set; }
    }
}

namespace IXVEVO.PC
{
    public static partial class VcHelper
    {
        public static bool IsVersioned(LTOM.Model.MonitorProfile profile)
        {
            return !string.IsNullOrEmpty(profile.VcStatus);
        }

        public static bool IsCheckedOut(LTOM.Model.MonitorProfile profile)
        {
            return profile.VcStatus == "Checked_Out";
        }

        public static bool IsCheckedOutBy(LTOM.Model.MonitorProfile profile, string userName)
        {
            return IsCheckedOut(profile) && string.Equals(profile.VcCheckedOutBy, userName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace IXVEVO.PC.MonitorProfileManager
{
    public partial interface IMonitorProfileManager
    {
        MonitorProfile LoadMonitorProfile(int profileId);
        MonitorProfile LoadMonitorProfileByVersionNum(int profileId, int versionNumber);
        string GetAvailableMonitors();
        Monitor GetNewMonitor();
        Monitor GetProfileMonitor(int profileId, int monitorId);
        void UpdateMonitorInProfile(int profileId, int monitorId, string measurementsXml);
        void UpdateMonitorInProfileEx(int profileId, int monitorId, Monitor monitor);
        void DeleteMonitorInProfile(int profileId, int monitorId);
        void DeleteEntireMonitorInProfile(int profileId, string monitorTypeId);
        void SaveMonitorProfile(MonitorProfile profile);
        ICollection<string> GetAvailableHostsMachinesNames();
        string GetAvailableMeasurements(Monitor monitor);
    }

    public partial class MonitorProfileManagerFactory
    {
        public IMonitorProfileManager GetManager()
        {
            return GetManager(0);
        }

        /// <summary>The manager of the design-time profiles (runId 0) or of the profiles of a running test.</summary>
        public IMonitorProfileManager GetManager(int runId)
        {
            return new MonitorProfileManager(runId);
        }
    }

    /// <summary>Reads and changes the profiles of the stand-in. A design-time change locks the profile for the user who makes it until it is unlocked; a profile locked by another user can't be changed.</summary>
    public partial class MonitorProfileManager : IMonitorProfileManager
    {
        private readonly int _runId;

        public MonitorProfileManager(int runId)
        {
            _runId = runId;
        }

        public MonitorProfile LoadMonitorProfile(int profileId)
        {
            lock (StandInData.Sync)
                return ToProfile(MonitorsData.Find(profileId), MonitorsData.Find(profileId).Monitors);
        }

        public MonitorProfile LoadMonitorProfileByVersionNum(int profileId, int versionNumber)
        {
            lock (StandInData.Sync)
            {
                var record = MonitorsData.Find(profileId);
                var version = (record.Versions ?? new List<MonitorProfileVersion>()).FirstOrDefault(v => v.Number == versionNumber);
                if (version == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Version {0} of monitor profile {1} was not found.", versionNumber, profileId));
                return ToProfile(record, version.Monitors);
            }
        }

        /// <summary>The monitor types as XML: &lt;monitors&gt;&lt;group groupName&gt;&lt;monitor id presentation MonitorIcon/&gt;...</summary>
        public string GetAvailableMonitors()
        {
            lock (StandInData.Sync)
                return new System.Xml.Linq.XElement("monitors", MonitorsData.Data.AvailableMonitors.Select(g =>
                    new System.Xml.Linq.XElement("group", new System.Xml.Linq.XAttribute("groupName", g.Name), g.Monitors.Select(m =>
                        new System.Xml.Linq.XElement("monitor", new System.Xml.Linq.XAttribute("id", m.Id),
                            new System.Xml.Linq.XAttribute("presentation", m.Name), new System.Xml.Linq.XAttribute("MonitorIcon", m.Icon ?? "")))))).ToString();
        }

        public Monitor GetNewMonitor()
        {
            return new Monitor { ID = StandInData.NewId(), MeasurementsXML = "<PerformanceMonitor/>" };
        }

        public Monitor GetProfileMonitor(int profileId, int monitorId)
        {
            lock (StandInData.Sync)
            {
                var monitor = MonitorsData.Find(profileId).Monitors.FirstOrDefault(m => m.ID == monitorId);
                return monitor == null ? null : MonitorsData.Copy(monitor);
            }
        }

        public void UpdateMonitorInProfile(int profileId, int monitorId, string measurementsXml)
        {
            Change(profileId, record =>
            {
                var monitor = record.Monitors.FirstOrDefault(m => m.ID == monitorId);
                if (monitor == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Monitor {0} was not found in profile {1}.", monitorId, profileId));
                monitor.MeasurementsXML = measurementsXml;
            });
        }

        /// <summary>Replaces the profile's monitor of that id, or adds the monitor when the profile has none of that id.</summary>
        public void UpdateMonitorInProfileEx(int profileId, int monitorId, Monitor monitor)
        {
            Change(profileId, record =>
            {
                var copy = MonitorsData.Copy(monitor);
                copy.ID = monitorId;
                var index = record.Monitors.ToList().FindIndex(m => m.ID == monitorId);
                if (index < 0)
                    record.Monitors.Add(copy);
                else
                    record.Monitors[index] = copy;
            });
        }

        public void DeleteMonitorInProfile(int profileId, int monitorId)
        {
            Change(profileId, record =>
            {
                foreach (var monitor in record.Monitors.Where(m => m.ID == monitorId).ToList())
                    record.Monitors.Remove(monitor);
            });
        }

        /// <summary>Removes every monitor of the given type from the profile.</summary>
        public void DeleteEntireMonitorInProfile(int profileId, string monitorTypeId)
        {
            Change(profileId, record =>
            {
                foreach (var monitor in record.Monitors.Where(m => m.MonitorID == monitorTypeId).ToList())
                    record.Monitors.Remove(monitor);
            });
        }

        /// <summary>Stores the profile's monitors; the version stamp must be the stored one (no one saved in between).</summary>
        public void SaveMonitorProfile(MonitorProfile profile)
        {
            Change(profile.ID, record =>
            {
                if (record.VerStamp != profile.VerStamp)
                    throw new InvalidOperationException(string.Format("Monitor profile {0} was changed by another user.", profile.ID));
                record.Monitors = MonitorsData.Copy(profile.Monitors.ToList());
            });
        }

        public ICollection<string> GetAvailableHostsMachinesNames()
        {
            lock (StandInData.Sync)
                return MonitorsData.Data.Hosts.ToList();
        }

        /// <summary>The measurements that a monitor of the monitor's type finds on its server; Platform carries the page number for paged types (-1: the list of pages).</summary>
        public string GetAvailableMeasurements(Monitor monitor)
        {
            return MonitorHelper.Measurements(monitor.MonitorID, monitor.ServerName, monitor.Platform);
        }

        private void Change(int profileId, Action<MonitorProfileRecord> change)
        {
            lock (StandInData.Sync)
            {
                var record = MonitorsData.Find(profileId);
                var user = AppContext.Current == null ? null : AppContext.Current.UserName;
                if (_runId == 0)
                {
                    if (record.LockedBy != null && !string.Equals(record.LockedBy, user, StringComparison.OrdinalIgnoreCase))
                        throw new InvalidOperationException(string.Format("Monitor profile {0} is locked by {1}.", profileId, record.LockedBy));
                    record.LockedBy = user;
                }
                change(record);
                record.VerStamp++;
            }
        }

        private static MonitorProfile ToProfile(MonitorProfileRecord record, IEnumerable<Monitor> monitors)
        {
            return new MonitorProfile
            {
                ID = record.ID, Name = record.Name, VerStamp = record.VerStamp, VcStatus = record.VcStatus, VcCheckedOutBy = record.VcCheckedOutBy,
                Monitors = MonitorsData.Copy(monitors.ToList())
            };
        }
    }
}

namespace IXVEVO.PC.BL.Resources
{
    public partial interface IResourceBL
    {
        void UndoCheckOut(int resourceId);
    }

    /// <summary>Version control of the resources (monitor profiles): undoing a check-out brings back the last checked-in version.</summary>
    public partial class ResourceBL : IResourceBL
    {
        public void UndoCheckOut(int resourceId)
        {
            lock (StandInData.Sync)
            {
                var record = MonitorsData.Find(resourceId);
                if (record.VcStatus != "Checked_Out")
                    throw new InvalidOperationException(string.Format("Resource {0} is not checked out.", resourceId));
                var last = record.Versions.OrderBy(v => v.Number).Last();
                record.Monitors = MonitorsData.Copy(last.Monitors);
                record.VcStatus = "Checked_In";
                record.VcCheckedOutBy = null;
                record.VerStamp++;
            }
        }
    }
}

namespace IXVEVO.PC.BL.MonitorProfiles
{
    public partial interface IMonitorProfileBL
    {
        void UnLock(int profileId);
    }

    public partial class MonitorProfileBL : IMonitorProfileBL
    {
        /// <summary>Releases the profile's edit lock.</summary>
        public void UnLock(int profileId)
        {
            lock (StandInData.Sync)
                MonitorsData.Find(profileId).LockedBy = null;
        }
    }
}

namespace IXVEVO.PC.BL.Tree
{
    public partial interface IMonitorProfilesTreeBL : ITreeBL
    {
    }

    /// <summary>The folders and monitor profiles of the project's resources.</summary>
    public partial class MonitorProfilesTreeBL : IMonitorProfilesTreeBL
    {
        public Model.Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var entries = MonitorsData.Data.Folders.Concat(MonitorsData.Data.Profiles.Select(p =>
                    new TreeEntry { Id = p.ID, ParentId = p.ParentId, Name = p.Name, Type = "Monitor Profile" })).ToList();
                var root = entries.FirstOrDefault(e => e.Id == id);
                if (root == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(root, entries, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private static Model.Node Build(TreeEntry entry, List<TreeEntry> entries, int levels, bool foldersOnly)
        {
            Model.Node node = entry.IsFolder ? (Model.Node)new Model.Folder() : new Model.Item { Type = entry.Type };
            node.ID = entry.Id;
            node.Name = entry.Name;
            if (levels > 0)
                foreach (var child in entries.Where(e => e.ParentId == entry.Id && (!foldersOnly || e.IsFolder)).OrderBy(e => e.Name))
                    node.Children.Add(Build(child, entries, levels - 1, foldersOnly));
            return node;
        }
    }
}

namespace IXVEVO.LT.Model
{
    public static partial class GlobalConst
    {
        public static partial class Skins
        {
            public const string Windsor = "Windsor";
        }
    }
}
