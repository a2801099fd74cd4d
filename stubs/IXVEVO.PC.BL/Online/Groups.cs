// Stand-in for the server's groups of a running test as the online group dialog edits them: a new group is a draft of the user's session until it is saved, renames and Vuser numbers apply to the run's groups, and a saved group's Vusers join the run in the Down state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.Model.ViewModel.Common;
using IXVEVO.PC.Online.Model;
using IXVEVO.PC.Online.PresentationModel.Interface;

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>A load generator of a running test (a lab host).</summary>
    public partial class OnlineHost : HostBase
    {
        public override Enums.HostType GetHostType()
        {
            return Enums.HostType.Actual;
        }
    }

    public partial class Script
    {
        public string ScriptType { get; set; }
    }

    public partial class Group
    {
        private List<HostBase> _hosts;

        /// <summary>The load generators the group's Vusers run on (none: all of the run's).</summary>
        public List<HostBase> Hosts
        {
            get { return _hosts ?? (_hosts = new List<HostBase>()); }
        }

        public string CommandLine { get; set; }
        public bool UseVudsForAddGroup { get; set; }
        public List<Invalidity> GroupInvalidity { get; set; }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>The groups of a running test that are saved (not a session's draft).</summary>
    public static partial class OnlineGroups
    {
        private static readonly HashSet<string> _drafts = new HashSet<string>();

        public static List<Group> Of(int runId)
        {
            lock (StandInData.Sync)
                return Online.PresentationModel.Presenter.DesignGroupPresenter.Groups(runId).Where(g => !IsDraft(runId, g.Name)).ToList();
        }

        internal static bool IsDraft(int runId, string name)
        {
            return _drafts.Contains(runId + "/" + name);
        }

        internal static void SetDraft(int runId, string name, bool draft)
        {
            if (draft)
                _drafts.Add(runId + "/" + name);
            else
                _drafts.Remove(runId + "/" + name);
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Interface
{
    public partial interface IDesignGroupPresenter
    {
        int LoadTestId { get; }
        IEnumerable<HostBase> LoadGenerators { get; }
        HostBase GetHostByID(string id);
        Group NewGroup();
        void DiscardGroupChanges();
        void ValidateGroup(Group group);
        IAsyncResult BeginSaveGroup(Group group, AsyncCallback callback, object state);
        void EndSaveGroup(IAsyncResult result);
    }

    public partial interface IGroupsManager
    {
        string RenameGroup(string oldName, string newName);
        void UpdateGroupVuserNumber(string name, int vusers);
        void UpdateGroupScript(string name, int scriptId);
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    internal partial class DesignGroupPresenter
    {
        private const string DraftsKey = "OnlineGroupDrafts_";

        public int LoadTestId
        {
            get
            {
                var run = RunData.Find(_runId);
                return run == null ? 0 : run.TestId;
            }
        }

        /// <summary>The group's name after the rename: the old one when the new name is empty or taken.</summary>
        public string RenameGroup(string oldName, string newName)
        {
            lock (StandInData.Sync)
            {
                var groups = Groups(_runId);
                var group = groups.FirstOrDefault(g => g.Name == oldName);
                if (group == null || string.IsNullOrWhiteSpace(newName) || groups.Any(g => g.Name == newName))
                    return oldName;
                var draft = OnlineGroups.IsDraft(_runId, oldName);
                OnlineGroups.SetDraft(_runId, oldName, false);
                OnlineGroups.SetDraft(_runId, newName, draft);
                var drafts = Drafts;
                if (drafts.Remove(oldName))
                    drafts.Add(newName);
                group.Name = newName;
                var run = RunData.Find(_runId);
                if (run != null && run.StartTime.HasValue)
                    foreach (var vuser in VuserData.For(run).Vusers.Where(v => v.Group == oldName))
                        vuser.Group = newName;
                return newName;
            }
        }

        public void UpdateGroupVuserNumber(string name, int vusers)
        {
            var group = LoadGroup(name);
            if (group != null)
                group.VUsersNumber = vusers;
        }

        public void UpdateGroupScript(string name, int scriptId)
        {
            lock (StandInData.Sync)
            {
                var group = Groups(_runId).FirstOrDefault(g => g.Name == name);
                var script = TestPlanData.Entries.FirstOrDefault(e => e.Id == scriptId);
                object type = null;
                if (script != null && script.Properties != null)
                    script.Properties.TryGetValue("ScriptType", out type);
                if (group != null && script != null)
                    group.Script = new Script { ID = scriptId, Name = script.Name, ScriptType = type as string };
            }
        }

        /// <summary>The run's load generators.</summary>
        public IEnumerable<HostBase> LoadGenerators
        {
            get
            {
                var run = RunData.Find(_runId);
                return run == null ? new List<HostBase>() : run.LoadGenerators.Select((name, i) => (HostBase)new OnlineHost { ID = i + 1, Name = name }).ToList();
            }
        }

        /// <summary>The load generator by its id or name.</summary>
        public HostBase GetHostByID(string id)
        {
            return LoadGenerators.FirstOrDefault(h => h.ID.ToString() == id || h.Name == id);
        }

        /// <summary>The drafts this session made in the run.</summary>
        private List<string> Drafts
        {
            get
            {
                var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                if (session == null)
                    return new List<string>();
                var drafts = session[DraftsKey + _runId] as List<string>;
                if (drafts == null)
                    session[DraftsKey + _runId] = drafts = new List<string>();
                return drafts;
            }
        }

        /// <summary>A draft group named Group&lt;n&gt; (the first free n), with no script and no Vusers.</summary>
        public Group NewGroup()
        {
            lock (StandInData.Sync)
            {
                var groups = Groups(_runId);
                var n = 1;
                while (groups.Any(g => g.Name == "Group" + n))
                    n++;
                var group = new Group { Name = "Group" + n, Script = new Script { ID = 0 }, GroupInvalidity = new List<Invalidity>() };
                groups.Add(group);
                OnlineGroups.SetDraft(_runId, group.Name, true);
                Drafts.Add(group.Name);
                return group;
            }
        }

        /// <summary>Drops the session's draft groups.</summary>
        public void DiscardGroupChanges()
        {
            lock (StandInData.Sync)
            {
                var drafts = Drafts;
                Groups(_runId).RemoveAll(g => OnlineGroups.IsDraft(_runId, g.Name));
                foreach (var name in drafts)
                    OnlineGroups.SetDraft(_runId, name, false);
                drafts.Clear();
            }
        }

        /// <summary>A group needs a script, Vusers, and load generators of the run.</summary>
        public void ValidateGroup(Group group)
        {
            var run = RunData.Find(_runId);
            var invalidity = new List<Invalidity>();
            if (group.Script == null || group.Script.ID <= 0)
                invalidity.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "The group has no script." });
            if (group.VUsersNumber <= 0)
                invalidity.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "The group has no Vusers." });
            if (run == null || !OnlineRuns.IsActive(run.State))
                invalidity.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "The run is not active." });
            else if (group.Hosts.Any(h => !run.LoadGenerators.Contains(h.Name)))
                invalidity.Add(new Invalidity { Level = InvalidityLevel.Error, Reason = "A load generator of the group is not in the run." });
            if (group.Hosts.Count == 0)
                invalidity.Add(new Invalidity { Level = InvalidityLevel.Info, Reason = "The Vusers will run on all the run's load generators." });
            group.GroupInvalidity = invalidity;
        }

        /// <summary>Saves the group to the run (at once: the result is complete when it returns): a draft joins it, and Vusers are added (Down) or removed (Down ones) to reach its number.</summary>
        public IAsyncResult BeginSaveGroup(Group group, AsyncCallback callback, object state)
        {
            var result = new SaveResult(state);
            try
            {
                Save(group);
            }
            catch (Exception ex)
            {
                result.Error = ex;
            }
            if (callback != null)
                callback(result);
            return result;
        }

        public void EndSaveGroup(IAsyncResult result)
        {
            var error = ((SaveResult)result).Error;
            if (error != null)
                throw error;
        }

        private class SaveResult : IAsyncResult
        {
            public SaveResult(object state)
            {
                AsyncState = state;
            }

            public Exception Error { get; set; }
            public object AsyncState { get; private set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return new System.Threading.ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        private void Save(Group group)
        {
            var run = OnlineRuns.Find(_runId);
            if (run == null || !OnlineRuns.IsActive(run.State))
                throw new BL.Reservations.Exceptions.RuntimeOperationFailedException(string.Format("Group {0} was not saved.", group.Name), new List<string> { "The run is not active." });
            lock (StandInData.Sync)
            {
                OnlineGroups.SetDraft(_runId, group.Name, false);
                var data = VuserData.For(run);
                var existing = data.Vusers.Count(v => v.Group == group.Name);
                var hosts = group.Hosts.Select(h => h.Name).ToList();
                for (var i = existing; i < group.VUsersNumber; i++)
                    data.Add(group.Name, hosts.Count == 0 ? null : hosts[i % hosts.Count], 1, group.UseVudsForAddGroup);
                if (existing > group.VUsersNumber)
                    data.Vusers.RemoveAll(v => v.Group == group.Name && v.State == VuserState.Down && v.Id > group.VUsersNumber);
                SaveGroup(group);
            }
        }
    }
}
