// Stand-in for the server presentation layer's hosts: lab hosts of Seed/dialogs.json added and edited in memory, their locations, attributes and MI listeners, AUT hosts, and the agent-configuration tasks (no host is reached).
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Web.Model.Api;
using ModelHost = IXVEVO.PC.Web.Model.Api.IHost;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class LocationRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsOfw { get; set; }
    }

    public partial class AutHostRecord
    {
        public string Name { get; set; }
        public string LogicalName { get; set; }
        public string Platform { get; set; }
        public string Protocol { get; set; }
        public string OsType { get; set; }
        public string UnixPrompt { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>An asynchronous task of the lab (host checks and agent configurations).</summary>
    public partial class TaskRecord
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public string Owner { get; set; }
        public int Progress { get; set; }
        public string State { get; set; }
        public string FailureReason { get; set; }
        public string Result { get; set; }
        public bool Passed { get; set; }
    }

    public partial class DialogsSeed
    {
        public List<LocationRecord> Locations = new List<LocationRecord>();
        public List<string> HostProperties = new List<string>();
        public List<AutHostRecord> AutHosts = new List<AutHostRecord>();
        public List<TaskRecord> Tasks = new List<TaskRecord>();
    }
}

namespace IXVEVO.PC.BL.Hosts
{
    public partial interface IHost
    {
        string CloudAccount { get; }
        bool IsLoadGenerator { get; }
    }

    public partial interface IHostBL
    {
        IHost Get(int id);
    }

    public partial class HostBL
    {
        public IHost Get(int id)
        {
            lock (StandInData.Sync)
            {
                var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == id);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", id));
                return LabHost.From(record);
            }
        }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    /// <summary>A lab host as the hosts view shows it.</summary>
    public partial interface IHost
    {
        int Id { get; }
        string Name { get; }
        /// <summary>The HostState name.</summary>
        string State { get; }
        string Installation { get; }
        string MIListnerName { get; }
        /// <summary>The purposes, joined by ", ".</summary>
        string Purpose { get; }
        string Location { get; }
        /// <summary>The attributes, joined by ";".</summary>
        string Attributes { get; }
        string Priority { get; }
        bool SSLEnabled { get; }
        /// <summary>True when the host belongs to this project alone; other hosts open read-only.</summary>
        bool IsPrivateHost { get; }
        bool IsHostIdle { get; }
    }

    public partial interface ILocation
    {
        int Id { get; }
        string Name { get; set; }
        bool IsOfw { get; }
    }

    public partial interface ITask
    {
        string Type { get; }
        string Description { get; }
        DateTime StartTime { get; }
        string Owner { get; }
        int Progress { get; }
        string State { get; }
        string FailureReason { get; }
        string Result { get; }
        bool Passed { get; }
    }

    public partial interface ITaskDetails
    {
        string Name { get; }
        string State { get; }
        string Status { get; }
    }
}

namespace IXVEVO.PC.Web.Model.Impl
{
    public partial class HostView : ModelHost
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string State { get; set; }
        public string Installation { get; set; }
        public string MIListnerName { get; set; }
        public string Purpose { get; set; }
        public string Location { get; set; }
        public string Attributes { get; set; }
        public string Priority { get; set; }
        public bool SSLEnabled { get; set; }
        public bool IsPrivateHost { get; set; }
        public bool IsHostIdle { get; set; }
    }

    public partial class Location : ILocation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsOfw { get; set; }
    }

    public partial class LabTask : ITask
    {
        public string Type { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public string Owner { get; set; }
        public int Progress { get; set; }
        public string State { get; set; }
        public string FailureReason { get; set; }
        public string Result { get; set; }
        public bool Passed { get; set; }
    }

    public partial class TaskDetails : ITaskDetails
    {
        public string Name { get; set; }
        public string State { get; set; }
        public string Status { get; set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IHostsPresenter
    {
        int SelectedHostId { get; }
        void SetSelectedHost(int hostId);
        ModelHost GetHost(int hostId);
        IEnumerable<ILocation> GetLocations();
        IEnumerable<string> ProjectHostProperties { get; }
        /// <summary>Adds a host of the project to the lab; throws when the lab has a host of that name.</summary>
        ModelHost Add(string name, string installation, string platform, HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled);
        void UpdateDetails(int hostId, string name, string installation, string platform, HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled);
    }

    public partial interface IMonitorProfilesPresenter
    {
        IEnumerable<IMIListener> GetMIListeners();
    }

    public partial interface IAUTHostPresenter
    {
        /// <summary>Adds an AUT host; throws when there is one of that name.</summary>
        void Add(string name, string logicalName, string platform, string protocol, string osType, string unixPrompt, string userName, string password);
    }

    public partial interface ITasksPresenter
    {
        ITask Get(int taskId);
        /// <summary>The steps of a task's result XML: &lt;Steps&gt;&lt;Step Name=".." State=".." Status=".."/&gt;&lt;/Steps&gt;.</summary>
        IList<ITaskDetails> GetTaskDetails(string taskResult);
        /// <summary>The progress cell's HTML: the loader icon and percentage while running, else the state.</summary>
        string GetTaskProgressStatus(string progress, string state, string loaderIcon);
    }

    /// <summary>The session presenter answers for the hosts view itself.</summary>
    public partial interface IPresenter : IHostsPresenter
    {
        IHostsPresenter GetHostsPresenter();
        IMonitorProfilesPresenter GetMonitorProfilesPresenter();
        IAUTHostPresenter GetAUTHostsPresenter();
        ITasksPresenter GetTasksPresenter();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter : Api.IMonitorProfilesPresenter, Api.IAUTHostPresenter, Api.ITasksPresenter
    {
        /// <summary>The host the user selected; -1: none.</summary>
        public int SelectedHostId { get; private set; } = -1;

        public Api.IHostsPresenter GetHostsPresenter()
        {
            return this;
        }

        public Api.IMonitorProfilesPresenter GetMonitorProfilesPresenter()
        {
            return this;
        }

        public Api.IAUTHostPresenter GetAUTHostsPresenter()
        {
            return this;
        }

        public Api.ITasksPresenter GetTasksPresenter()
        {
            return this;
        }

        public void SetSelectedHost(int hostId)
        {
            SelectedHostId = hostId;
        }

        public ModelHost GetHost(int hostId)
        {
            lock (StandInData.Sync)
            {
                var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == hostId);
                if (record == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", hostId));
                var location = DialogsData.Data.Locations.FirstOrDefault(l => l.Id.ToString() == record.LocationID);
                return new Web.Model.Impl.HostView
                {
                    Id = record.Id, Name = record.Name, State = record.State, Installation = record.Installation,
                    MIListnerName = MIListenerName(record), Purpose = string.Join(", ", record.Purposes),
                    Location = location == null ? "" : location.Name, Attributes = record.Attributes ?? "", Priority = record.Priority,
                    SSLEnabled = record.SSLEnabled, IsPrivateHost = record.Private, IsHostIdle = record.RunTimeState != HostRunTimeState.Allocated.ToString()
                };
            }
        }

        public IEnumerable<ILocation> GetLocations()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.Locations.Select(l => (ILocation)new Web.Model.Impl.Location { Id = l.Id, Name = l.Name, IsOfw = l.IsOfw }).ToList();
        }

        public IEnumerable<string> ProjectHostProperties
        {
            get
            {
                lock (StandInData.Sync)
                    return DialogsData.Data.HostProperties.ToList();
            }
        }

        public IEnumerable<IMIListener> GetMIListeners()
        {
            lock (StandInData.Sync)
                return StandInData.Get<MiListenersSeed>("milisteners").Listeners.Cast<IMIListener>().ToList();
        }

        /// <summary>The name of the host's MI listener, or "None".</summary>
        internal static string MIListenerName(HostRecord record)
        {
            var listener = StandInData.Get<MiListenersSeed>("milisteners").Listeners.FirstOrDefault(l => l.Id.ToString() == record.MIListnerID);
            return listener != null ? listener.Name : record.MIListnerName ?? "None";
        }

        public ModelHost Add(string name, string installation, string platform, HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled)
        {
            int id;
            lock (StandInData.Sync)
            {
                if (HostData.Data.Hosts.Any(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("The lab already has a host named {0}.", name));
                var record = new HostRecord { Id = StandInData.NewId(), Private = true, Source = QC.Common.QCListNames.ListNames.HOST_SOURCE_LOCAL, RunTimeState = HostRunTimeState.Unallocated.ToString() };
                Set(record, name, installation, platform, state, purposes, locationId, miListenerId, attributes, priority, sslEnabled);
                HostData.Data.Hosts.Add(record);
                id = record.Id;
            }
            return GetHost(id);
        }

        public void UpdateDetails(int hostId, string name, string installation, string platform, HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled)
        {
            lock (StandInData.Sync)
            {
                var record = HostData.Data.Hosts.FirstOrDefault(h => h.Id == hostId);
                if (record == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Host {0} was not found.", hostId));
                if (HostData.Data.Hosts.Any(h => h.Id != hostId && string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("The lab already has a host named {0}.", name));
                Set(record, name, installation, platform, state, purposes, locationId, miListenerId, attributes, priority, sslEnabled);
            }
        }

        private static void Set(HostRecord record, string name, string installation, string platform, HostState state, List<string> purposes, string locationId, string miListenerId, string attributes, string priority, bool sslEnabled)
        {
            record.Name = name;
            record.Installation = installation;
            record.OsType = platform;
            record.State = state.ToString();
            record.Purposes = purposes.ToList();
            record.LocationID = locationId;
            record.MIListnerID = miListenerId;
            record.Attributes = attributes;
            record.Priority = priority;
            record.SSLEnabled = sslEnabled;
        }

        void Api.IAUTHostPresenter.Add(string name, string logicalName, string platform, string protocol, string osType, string unixPrompt, string userName, string password)
        {
            lock (StandInData.Sync)
            {
                if (DialogsData.Data.AutHosts.Any(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new global::IXVEVO.PC.Common.Exceptions.PCException(string.Format("There is already an AUT host named {0}.", name));
                DialogsData.Data.AutHosts.Add(new AutHostRecord { Name = name, LogicalName = logicalName, Platform = platform, Protocol = protocol, OsType = osType, UnixPrompt = unixPrompt, UserName = userName });
            }
        }

        public ITask Get(int taskId)
        {
            lock (StandInData.Sync)
            {
                var task = DialogsData.Data.Tasks.FirstOrDefault(t => t.Id == taskId);
                if (task == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Task {0} was not found.", taskId));
                return new Web.Model.Impl.LabTask
                {
                    Type = task.Type, Description = task.Description, StartTime = task.StartTime, Owner = task.Owner, Progress = task.Progress,
                    State = task.State, FailureReason = task.FailureReason ?? "", Result = task.Result, Passed = task.Passed
                };
            }
        }

        public IList<ITaskDetails> GetTaskDetails(string taskResult)
        {
            if (string.IsNullOrEmpty(taskResult))
                return new List<ITaskDetails>();
            return System.Xml.Linq.XDocument.Parse(taskResult).Root.Elements("Step")
                .Select(s => (ITaskDetails)new Web.Model.Impl.TaskDetails { Name = (string)s.Attribute("Name"), State = (string)s.Attribute("State"), Status = (string)s.Attribute("Status") }).ToList();
        }

        public string GetTaskProgressStatus(string progress, string state, string loaderIcon)
        {
            return state == "Running" ? string.Format("<img src='{0}' /> {1}%", loaderIcon, progress) : System.Web.HttpUtility.HtmlEncode(state);
        }
    }
}

namespace IXVEVO.PC.BL.Authentication
{
    /// <summary>Runs the enclosed calls as the system user (the stand-in has one user context, so nothing changes).</summary>
    public partial class SystemImpersonationScope : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
