// Stand-in for the server's MI listeners, the lab proxy that tells which load generators each listener serves, and the monitor parts of the session presenters: listeners seeded from Seed/milisteners.json, tests from Seed/testplan.json.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.PCS;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class MiListenerRecord : IMIListener
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Ip { get; set; }
        public string MIPurpose { get; set; }
        /// <summary>The names of the load generators connected through this listener.</summary>
        public List<string> ConnectedLGs { get; set; }
    }

    public partial class MiListenersSeed
    {
        public List<MiListenerRecord> Listeners = new List<MiListenerRecord>();
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IMIListener
    {
        int Id { get; }
        string Name { get; }
        string Ip { get; }
        string MIPurpose { get; }
    }
}

namespace IXVEVO.PC.PCS
{
    public partial class MILConnectedLG
    {
        public string Name { get; set; }
    }

    public partial interface ILabProxy : IDisposable
    {
        Dictionary<int, List<MILConnectedLG>> GetConnectedLGsPerMIL(List<int> miListenerIds);
    }

    public partial class LabProxy : ILabProxy
    {
        /// <summary>The load generators connected through each of the listeners.</summary>
        public Dictionary<int, List<MILConnectedLG>> GetConnectedLGsPerMIL(List<int> miListenerIds)
        {
            lock (StandInData.Sync)
                return StandInData.Get<MiListenersSeed>("milisteners").Listeners.Where(l => miListenerIds.Contains(l.Id))
                    .ToDictionary(l => l.Id, l => (l.ConnectedLGs ?? new List<string>()).Select(n => new MILConnectedLG { Name = n }).ToList());
        }
    }
}

namespace IXVEVO.PC.Web.Presentation
{
    /// <summary>A grid column's filter as the client sends it.</summary>
    public partial class ColumnFilter
    {
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPresenter
    {
        IMiListenerPresenter GetMiListenerPresenter();
    }

    public partial interface IMiListenerPresenter
    {
        Dictionary<int, List<MILConnectedLG>> ConnectedList { get; set; }
        IEnumerable<IMIListener> GetAll();
        void SetSelectedMiListener(int id);
    }

    public partial interface ITestPlanPresenter
    {
        IEnumerable<BL.Tests.ITest> GetRelatedTestsByMonitorId(int monitorProfileId);
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private Api.IMiListenerPresenter _miListenerPresenter;

        public Api.IMiListenerPresenter GetMiListenerPresenter()
        {
            return _miListenerPresenter ?? (_miListenerPresenter = new MiListenerPresenter());
        }
    }

    /// <summary>The MI listeners page of the session: the listeners, the one selected and the connected load generators last read.</summary>
    public partial class MiListenerPresenter : Api.IMiListenerPresenter
    {
        public Dictionary<int, List<MILConnectedLG>> ConnectedList { get; set; }
        private int _selectedMiListenerId;

        public IEnumerable<IMIListener> GetAll()
        {
            lock (StandInData.Sync)
                return StandInData.Get<MiListenersSeed>("milisteners").Listeners.Cast<IMIListener>().ToList();
        }

        public void SetSelectedMiListener(int id)
        {
            _selectedMiListenerId = id;
        }
    }

    public partial class TestPlanPresenter : Api.ITestPlanPresenter
    {
        /// <summary>The tests whose "MonitorProfiles" property lists the profile.</summary>
        public IEnumerable<BL.Tests.ITest> GetRelatedTestsByMonitorId(int monitorProfileId)
        {
            lock (StandInData.Sync)
                return TestPlanData.Entries.Where(e => !e.IsFolder && e.Properties != null && e.Properties.ContainsKey("MonitorProfiles")
                        && e.Properties["MonitorProfiles"].ToString().Split(',').Contains(monitorProfileId.ToString()))
                    .Select(ScriptData.ToTest)
                    .ToList();
        }
    }
}

namespace IXVEVO.PC.BL.Authorization
{
    public enum PermissionTypes
    {
        Edit,
        Read,
        View,
        Execute
    }

    public partial interface IAuthorizationManager
    {
        bool IsAuthorized(string entity, PermissionTypes permission);
    }

    public partial class AuthorizationManager
    {
        public bool IsAuthorized(string entity, PermissionTypes permission)
        {
            return IsActionAllowed(entity, permission.ToString());
        }
    }
}
